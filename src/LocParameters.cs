namespace I2.Loc
{
    /// <summary>
    /// The values that translations show through {[Name]} tokens; scripts set a field just before
    /// building the text that uses it. Floats show seven significant digits, as Unity prints them.
    /// </summary>
    public class LocParameters : RegisterGlobalParameters
    {
        public float Gold;
        public float Num;
        public float Time;
        public int Energy;
        public string Item;
        public string Pronoun;
        public string Bounty;
        public string Direction;

        public override string GetParameterValue(string ParamName)
        {
            switch (ParamName)
            {
                case "Gold": return Gold.ToString("G7");
                case "Num": return Num.ToString("G7");
                case "Time": return Time.ToString("G7");
                case "Energy": return Energy.ToString();
                case "Item": return Item;
                case "Pronoun": return Pronoun;
                case "Bounty": return Bounty;
                case "Direction": return Direction;
            }
            return null;
        }
    }
}
