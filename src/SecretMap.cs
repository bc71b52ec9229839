using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement; //allows access to scene loading
using UnityEngine.Rendering.Universal;

public class SecretMap : MonoBehaviour
{
    public Transform[] PiecePos;   //positions that you should place the pieces
    public Transform[] Pieces;   
    RectTransform ActivePiece;   //the piece you hold and move
    public Color LightGray;   //colour for the ghost overlay behind the grid

    Vector2 CursorMoveVec;
    Vector2 CursorPos;
    Animator AC;
    float RotLast;
    float RotTimer = 1;
    const float RotTime = 1;
    float RotTarget;
    float AnimTimer = -0.5f; //for opening, delay to let the fade in complete
    Sounds Sounds;
    public GameObject[] Page;  //0 = the map, 1 = explanation, 2 = outro

    private void Start() 
    {
        AC = GetComponent<Animator>();
        this.Sounds = GameObject.Find("Sounds").GetComponent<Sounds>();

        if (Globals.SecretMapPlaced == 0)  //first time you press open map
        {
            SetPage(1);
            // The first automatic placement spins from -90 to 0; later pieces start from a random
            // quarter turn instead.
            RotLast = -90;
        }
        else
            SetPage(0);
    }

    //move between the map, instructions and outro, with different images, blurbs ect
    public void SetPage(int i)
    {
        //disable all the map pages
        foreach (GameObject o in Page)
            o.SetActive(false);

        Page[i].SetActive(true);  //activate the page we want

        //adjustments to certain pages
        if (i == 0)  //main page, the map
        {
            for (int o=0; o<Globals.SecretMapPlaced; o++)
            {
                Pieces[o].gameObject.SetActive(true);
                Pieces[o].GetChild(0).GetComponent<Image>().color = LightGray;
            }

            //if we need to place another piece
            if (Globals.SecretMapFound > Globals.SecretMapPlaced)
                NewPiece();
        }
    }

    void NewPiece()  //spawn
    {
        print("place a new piece");
        ActivePiece = Pieces[Globals.SecretMapPlaced].GetComponent<RectTransform>();
        ActivePiece.gameObject.SetActive(true);
        ActivePiece.anchoredPosition = new Vector2(UnityEngine.Random.Range(-200, 200), UnityEngine.Random.Range(-70, 70));
        // The integer Range excludes 4, so the start angle is 0, 90, 180 or 270.
        ActivePiece.eulerAngles = new Vector3(0, 0, 90 * UnityEngine.Random.Range(0, 4));  //rotate by a random amount
    }

    private void Update() 
    {
        if (Page[0].activeSelf) 
        {
            //rules for the first time placing, we will auto place on open
            if (Globals.SecretMapPlaced == 0)  
            {
                // AnimTimer starts at -0.5 and SmoothStep clamps t to 0 below zero, so the piece
                // holds for half a second, tweens until AnimTimer reaches 1, then holds the final
                // pose another half second before placing at 1.5.
                if (AnimTimer < RotTime + 0.5f)  //slight delay too
                {
                    AnimTimer += 1 * Time.deltaTime;
                    float t = Mathf.SmoothStep(0, 1, AnimTimer);
                    // The tween starts from the centre, not the random spawn spot, and relies on
                    // SetPage(0) having called NewPiece so ActivePiece is set.
                    ActivePiece.anchoredPosition = Vector2.Lerp(Vector2.zero, PiecePos[0].GetComponent<RectTransform>().anchoredPosition, t);  //tween to its final resting spot
                    ActivePiece.eulerAngles = new Vector3(0, 0, Mathf.Lerp(RotLast, 0, t));  //rotate to the grid, adjust these lines to change spin style
                }
                else
                    PlacePiece();  //place the piece and wrap it up
            }
            else if (ActivePiece != null)
            {
                //move the piece under our cursor
                if (Globals.CtrlType != "Mouse") 
                {
                    CursorMoveVec = Globals.actions.Move;
                    // 200 units per second on unscaled time, so a paused timescale still moves it;
                    // at 60 fps full tilt gives about 3.3 units a frame, and the 6-unit cap only
                    // bites below about 33 fps.
                    CursorMoveVec *= Time.unscaledDeltaTime * 200;
                    CursorMoveVec = Vector2.ClampMagnitude(CursorMoveVec, 6);
                    ActivePiece.anchoredPosition += CursorMoveVec;
                }
                else  //mouse controlled
                {
                    CursorPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    Vector2 Offset = new Vector2(Screen.width / 2, Screen.height / 2);
                    // Screen-to-world and back gives a screen point; subtracting half the screen
                    // centres it, and dividing by this object's x scale converts it to the map's
                    // anchored units.
                    ActivePiece.anchoredPosition = ((Vector2)Camera.main.WorldToScreenPoint(CursorPos) - Offset) / GetComponent<RectTransform>().localScale.x;
                }

                //rotate with confirm, snapping to a net 90 degrees  (floating point errors 359 = 360
                if (RotTimer < RotTime)  //tween a rotation animation
                {
                    // At 4 per second a quarter turn takes 0.25 s, and Go is ignored until it
                    // finishes.
                    RotTimer += 4 * Time.deltaTime;
                    ActivePiece.eulerAngles = new Vector3(0, 0, Mathf.SmoothStep(RotLast, RotTarget, RotTimer));
                }
                else if (Globals.actions.Go.WasPressed)  //input to start the roation
                {
                    RotTimer = 0;
                    RotLast = ActivePiece.eulerAngles.z;
                    RotTarget = ActivePiece.eulerAngles.z + 90;
                }

                //allow you to move off the grid but keep it floating near your cursor
                ActivePiece.anchoredPosition = new Vector2(Mathf.Clamp(ActivePiece.anchoredPosition.x, -200, 200), Mathf.Clamp(ActivePiece.anchoredPosition.y, -70, 70));

                //automatically place the piece if it is close to the correct spot
                if (ActivePiece.eulerAngles.z < 1 || ActivePiece.eulerAngles.z > 359)  //check its rotation matches
                    if (Vector2.Distance(ActivePiece.anchoredPosition, PiecePos[Globals.SecretMapPlaced].GetComponent<RectTransform>().anchoredPosition) < 4)  //check its position matches
                        PlacePiece();  //place the piece and wrap it up
            }

            if (Globals.actions.Close.WasPressed)
            {
                GameObject.Find("GameStuff").GetComponent<AgencyCode>().SetMenuBtns();
                AC.SetTrigger("hide");
            }
        }
    }

    private void PlacePiece() //code for when a piece is placed!
    {
        //snap the pos and  make it globally available
        
        ActivePiece.anchoredPosition = PiecePos[Globals.SecretMapPlaced].GetComponent<RectTransform>().anchoredPosition;
        ActivePiece.transform.GetChild(0).GetComponent<Image>().color = LightGray;  //change to the ghost colour
        ActivePiece.eulerAngles = Vector3.zero;
        ActivePiece = null;
        // Must come after the snap above, which uses the old count as the slot index.
        Globals.SecretMapPlaced++;

        print("piece placed!");
        this.Sounds.PlayAudioClip(1);

        // Pieces and PiecePos need at least nine entries, in matching order.
        if ( Globals.SecretMapPlaced == 9)  //we have placed all of them!
        {
            SetPage(2);   //outro!
            GameObject.Find("GameStuff").GetComponent<AgencyCode>().SetMenuBtns();
            Standard.ins.UnlockSteamAchievement("ach_CompleteMap");
        }
        else if (Globals.SecretMapFound > Globals.SecretMapPlaced)  //we have another to place
            NewPiece();
    }

    public void Open() 
    {
        this.gameObject.SetActive(true);
        GameObject.Find("StingerEdward").GetComponent<AudioSource>().Play();
    }

    public void Close() => this.gameObject.SetActive(false);
}
