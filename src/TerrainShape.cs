/*
 * Randomly reshapes a closed SpriteShape outline on Start, and again on the T key outside the Game
 * scene. Each slice is an anchor whose first child marks one spline point. Slices may first be
 * shifted apart vertically or horizontally. Then each child is raised by a random height and its
 * world position is copied into spline point i. A smoothing pass moves any point whose neighbours
 * form a sharp angle to their midpoint. The spline needs one point per slice, and the shift
 * patterns index up to Slices[7].
 */
using UnityEngine;
using UnityEngine.U2D;

public class TerrainShape : MonoBehaviour
{
    private PolygonCollider2D poly;
    private SpriteShapeController shape;
    public Transform[] Slices;
    private float offset = 2f;
    private Vector2[] points;

    void Start()
    {
        poly = GetComponent<PolygonCollider2D>();
        shape = GetComponent<SpriteShapeController>();

        GenerateShape();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            if(Globals.SceneName != "Game")
            GenerateShape();
        }
    }

    private void GenerateShape()
    {
        // Random.Range(0, 3) gives 0, 1 or 2. Value 0 leaves all slices centred. Value 1 moves
        // slices 0, 1 and 7 up and slices 3 to 5 down by offset. Value 2 moves slices 1 to 3 right
        // and slices 5 to 7 left.
        int flip = Random.Range(0, 3);

        for (int i = 0; i < Slices.Length; i++)
        {
            Slices[i].localPosition = Vector3.zero;
        }

        if(flip == 1)
        {
            Slices[0].localPosition = new Vector3(0, offset, 0);
            Slices[1].localPosition = new Vector3(0, offset, 0);
            Slices[7].localPosition = new Vector3(0, offset, 0);

            Slices[3].localPosition = new Vector3(0, -offset, 0);
            Slices[4].localPosition = new Vector3(0, -offset, 0);
            Slices[5].localPosition = new Vector3(0, -offset, 0);
        }

        if (flip == 2)
        {
            Slices[1].localPosition = new Vector3(offset, 0, 0);
            Slices[2].localPosition = new Vector3(offset, 0, 0);
            Slices[3].localPosition = new Vector3(offset, 0, 0);

            Slices[5].localPosition = new Vector3(-offset, 0, 0);
            Slices[6].localPosition = new Vector3(-offset, 0, 0);
            Slices[7].localPosition = new Vector3(-offset, 0, 0);
        }

        //Raise/lower points
        for (int i = 0; i < Slices.Length; i++)
        {
            // The integer range 5 to 29 times 0.1 gives heights from 0.5 to 2.9.
            float rndNum = Random.Range(5, 30) * .1f;

            Slices[i].GetChild(0).localPosition = new Vector3(0, rndNum, 0);
            shape.spline.SetPosition(i, Slices[i].GetChild(0).position);
        }

        //Even out points
        for (int i = 0; i < Slices.Length; i++)
        {
            // Neighbours wrap around: slice 0's previous point is the last slice, and the last
            // slice's next point is slice 0.
            Vector3 CurrentPoint = Slices[i].GetChild(0).position;
            Vector3 PrevPoint;
            if (i != 0)
            {
                PrevPoint = Slices[i - 1].GetChild(0).position;
            }
            else
            {
                PrevPoint = Slices[Slices.Length - 1].GetChild(0).position;
            }
            Vector3 NextPoint;
            if (i != Slices.Length - 1)
            {
                NextPoint = Slices[i + 1].GetChild(0).position;
            }
            else
            {
                NextPoint = Slices[0].GetChild(0).position;
            }

            float Angle = Vector2.Angle(PrevPoint - CurrentPoint, NextPoint - CurrentPoint);

            // An angle under 90 degrees marks a spike, so the point is replaced by its neighbours'
            // midpoint. Neighbours are read from the children, not the spline, so points smoothed
            // earlier don't affect later ones.
            if(Angle < 90)
            {
                shape.spline.SetPosition(i, Vector2.Lerp(PrevPoint, NextPoint, .5f));
            }
        }
    }
}
