/*
 * Declares the game's named input actions and builds the Move and Pan sticks from four of them
 * each. CreateWithDefaultBindings gives most actions one keyboard or mouse default and one gamepad
 * default. The constructor only creates actions with no bindings, so a set made with plain new
 * responds to nothing until bindings are added or loaded. The defaults added here are what
 * resetting the bindings restores.
 */
using InControl;

/// <summary>
/// The game's actions and their default keyboard and gamepad bindings. The order of Actions is
/// the order of the rows on the controls screen, so Left and Right are rows 9 and 10.
/// </summary>
public class MyCharacterActions : PlayerActionSet
{
    public PlayerAction Go;
    public PlayerAction Stop;
    public PlayerAction Camp;
    public PlayerAction Inventory;
    public PlayerAction Discard;
    public PlayerAction InspectPerks;
    public PlayerAction Pet;
    public PlayerAction CamReset;
    public PlayerAction Close;
    public PlayerAction Left;
    public PlayerAction Right;
    public PlayerAction Up;
    public PlayerAction Down;
    public PlayerAction MenuLeft;
    public PlayerAction MenuRight;
    public PlayerAction MenuUp;
    public PlayerAction MenuDown;
    public PlayerAction ZoomIn;
    public PlayerAction ZoomOut;
    public PlayerAction PanLeft;
    public PlayerAction PanRight;
    public PlayerAction PanUp;
    public PlayerAction PanDown;
    /// <summary>
    /// These are combined from four single actions rather than bound on their own, so their value
    /// follows whatever those actions are bound to.
    /// </summary>
    public PlayerTwoAxisAction Move;
    public PlayerTwoAxisAction Pan;

    public MyCharacterActions()
    {
        // Each string is the action's name, the name that identifies it in saved binding data.
        Go = CreatePlayerAction("Go");
        Stop = CreatePlayerAction("Stop");
        Camp = CreatePlayerAction("Camp");
        Inventory = CreatePlayerAction("Inventory");
        Discard = CreatePlayerAction("Discard");
        InspectPerks = CreatePlayerAction("InspectPerks");
        Pet = CreatePlayerAction("Pet");
        CamReset = CreatePlayerAction("CamReset");
        Close = CreatePlayerAction("Close");
        Left = CreatePlayerAction("Left");
        Right = CreatePlayerAction("Right");
        Up = CreatePlayerAction("Up");
        Down = CreatePlayerAction("Down");
        MenuLeft = CreatePlayerAction("MenuLeft");
        MenuRight = CreatePlayerAction("MenuRight");
        MenuUp = CreatePlayerAction("MenuUp");
        MenuDown = CreatePlayerAction("MenuDown");
        ZoomIn = CreatePlayerAction("ZoomIn");
        ZoomOut = CreatePlayerAction("ZoomOut");
        PanLeft = CreatePlayerAction("PanLeft");
        PanRight = CreatePlayerAction("PanRight");
        PanUp = CreatePlayerAction("PanUp");
        PanDown = CreatePlayerAction("PanDown");
        // Left and Right are the negative and positive X, and Down and Up the negative and
        // positive Y. So W alone reads (0, 1) and A alone reads (-1, 0).
        Move = CreateTwoAxisPlayerAction(Left, Right, Down, Up);
        Pan = CreateTwoAxisPlayerAction(PanLeft, PanRight, PanDown, PanUp);
    }

    public static MyCharacterActions CreateWithDefaultBindings()
    {
        var actions = new MyCharacterActions();

        // Go and Stop take the mouse buttons instead of keys. Stop and Close both use the
        // gamepad's Action2, so that one button triggers both actions.
        actions.Go.AddDefaultBinding(Mouse.LeftButton);
        actions.Go.AddDefaultBinding(InputControlType.Action1);
        actions.Stop.AddDefaultBinding(Mouse.RightButton);
        actions.Stop.AddDefaultBinding(InputControlType.Action2);
        actions.Camp.AddDefaultBinding(Key.C);
        actions.Camp.AddDefaultBinding(InputControlType.Action4);
        actions.Inventory.AddDefaultBinding(Key.I);
        actions.Inventory.AddDefaultBinding(InputControlType.Action3);
        actions.Discard.AddDefaultBinding(Key.X);
        // Discard and InspectPerks use the gamepad's Start and Back buttons.
        actions.Discard.AddDefaultBinding(InputControlType.Start);
        actions.InspectPerks.AddDefaultBinding(Key.P);
        actions.InspectPerks.AddDefaultBinding(InputControlType.Back);
        actions.Pet.AddDefaultBinding(Key.E);
        actions.Pet.AddDefaultBinding(InputControlType.RightBumper);
        actions.CamReset.AddDefaultBinding(Key.R);
        actions.CamReset.AddDefaultBinding(InputControlType.LeftBumper);
        actions.Close.AddDefaultBinding(Key.Escape);
        actions.Close.AddDefaultBinding(InputControlType.Action2);

        actions.Left.AddDefaultBinding(Key.A);
        actions.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
        actions.Right.AddDefaultBinding(Key.D);
        actions.Right.AddDefaultBinding(InputControlType.LeftStickRight);
        actions.Up.AddDefaultBinding(Key.W);
        actions.Up.AddDefaultBinding(InputControlType.LeftStickUp);
        actions.Down.AddDefaultBinding(Key.S);
        actions.Down.AddDefaultBinding(InputControlType.LeftStickDown);

        // The arrow keys are bound again to the Pan actions below, so one arrow press triggers
        // both MenuLeft and PanLeft. On a gamepad the two are kept apart: menus use the D-pad and
        // panning uses the right stick.
        actions.MenuLeft.AddDefaultBinding(Key.LeftArrow);
        actions.MenuLeft.AddDefaultBinding(InputControlType.DPadLeft);
        actions.MenuRight.AddDefaultBinding(Key.RightArrow);
        actions.MenuRight.AddDefaultBinding(InputControlType.DPadRight);
        actions.MenuUp.AddDefaultBinding(Key.UpArrow);
        actions.MenuUp.AddDefaultBinding(InputControlType.DPadUp);
        actions.MenuDown.AddDefaultBinding(Key.DownArrow);
        actions.MenuDown.AddDefaultBinding(InputControlType.DPadDown);

        // The zoom keys are the keypad plus and minus, not the main-row keys, paired with the two
        // triggers.
        actions.ZoomIn.AddDefaultBinding(Key.KeypadPlus);
        actions.ZoomIn.AddDefaultBinding(InputControlType.RightTrigger);
        actions.ZoomOut.AddDefaultBinding(Key.KeypadMinus);
        actions.ZoomOut.AddDefaultBinding(InputControlType.LeftTrigger);

        actions.PanLeft.AddDefaultBinding(Key.LeftArrow);
        actions.PanLeft.AddDefaultBinding(InputControlType.RightStickLeft);
        actions.PanRight.AddDefaultBinding(Key.RightArrow);
        actions.PanRight.AddDefaultBinding(InputControlType.RightStickRight);
        actions.PanUp.AddDefaultBinding(Key.UpArrow);
        actions.PanUp.AddDefaultBinding(InputControlType.RightStickUp);
        actions.PanDown.AddDefaultBinding(Key.DownArrow);
        actions.PanDown.AddDefaultBinding(InputControlType.RightStickDown);

        return actions;
    }
}
