/*
 * Moves a selection indicator over a menu's buttons, which are arranged as columns made of the
 * children of each ButtonsParent entry. Keyboard, gamepad and mouse input all drive it, and it
 * fires each item's HoverCode events. ButtonsCollumn and IndNum together name the selected item,
 * and HoverCode writes them on mouse hover. SetIndicatorPos is the path that changes the row,
 * fires hover exit and hover, then moves the indicator. Holding a direction repeats the step with
 * a shrinking delay, and the confirm keys or a click over the hovered item fire the selected
 * item's UE_Click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MenuInteract : MonoBehaviour
{
    public GameObject SelectIndicator;
    public GameObject[] ButtonsParent;
    /// <summary>
    /// Index of the active column in ButtonsParent; IndNum is the selected child's index within
    /// that column.
    /// </summary>
    public int ButtonsCollumn;
    public int IndNum;
    /// <summary>
    /// NavTimer counts up to NavTimeOut while a direction is held. NavDir holds that direction as
    /// "up", "down", "left", "right" or "none".
    /// </summary>
    private float NavTimer;
    private float NavTimeOut;
    private string NavDir = "none";
    public bool DontWrap;
    public bool NoEnter;
    public bool ScaleIndicator = true;

    private AudioSource Audio_Enter;
    private AudioSource Audio_Back;
    private AudioSource Audio_Up;
    private AudioSource Audio_Down;

    public UnityEvent UE_Back;

    // Start is called before the first frame update
    private void Start()
    {
        // The indicator is looked up by name in the scene, replacing any Inspector assignment.
        SelectIndicator = GameObject.Find("SelectIndicator");

        // With no columns assigned, the menu uses a single column: the scene object named Buttons.
        if (ButtonsParent.Length == 0)
        {
            ButtonsParent = new GameObject[1];
            ButtonsParent[0] = GameObject.Find("Buttons");
        }

        Audio_Enter = GameObject.Find("Audio_Enter").GetComponent<AudioSource>();
        Audio_Back = GameObject.Find("Audio_Back").GetComponent<AudioSource>();
        Audio_Up = GameObject.Find("Audio_Up").GetComponent<AudioSource>();
        Audio_Down = GameObject.Find("Audio_Down").GetComponent<AudioSource>();

        // The indicator is first placed 0.1 s after Start, in scaled time, on whatever item IndNum
        // names at that moment.
        StartCoroutine(LateStart(0.1f));
    }

    private IEnumerator LateStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        SelectIndicatorPos();
    }

    // Update is called once per frame
    private void Update()
    {
        // Close triggers Back every frame it is pressed, before and independent of the column
        // check below.
        if (Globals.actions.Close.WasPressed)
            Back();

        // A column with exactly one child takes no navigation at all, though the confirm keys and
        // mouse click below still work.
        if (ButtonsParent[ButtonsCollumn].transform.childCount != 1) //Deathtry fix
        {
            if (NavDir != "none")
            {
                // Auto-repeat: once a held direction's timer reaches NavTimeOut, one step is taken
                // and the timer restarts. Unscaled time keeps this running when Time.timeScale is
                // 0.
                if (NavTimer < NavTimeOut)
                    NavTimer += Time.unscaledDeltaTime;
                else
                {
                    if (NavDir == "down")
                    {
                        Audio_Down.Play();
                        // Down from the last child wraps to 0, and up from 0 wraps to the last
                        // child, unless DontWrap is set.
                        if (IndNum == ButtonsParent[ButtonsCollumn].transform.childCount - 1)
                        { if (!DontWrap) SetIndicatorPos(0); }
                        else
                            SetIndicatorPos(IndNum + 1);
                    }
                    else if (NavDir == "up")
                    {
                        Audio_Up.Play();
                        if (IndNum == 0)
                        { if (!DontWrap) SetIndicatorPos(ButtonsParent[ButtonsCollumn].transform.childCount - 1); }
                        else
                            SetIndicatorPos(IndNum - 1);
                    }
                    else if (NavDir == "left" && ButtonsParent.Length == 1)
                    {
                        if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Less.GetPersistentEventCount() != 0)
                        {
                            Audio_Up.Play();
                            ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Less.Invoke();
                        }
                    }
                    else if (NavDir == "right" && ButtonsParent.Length == 1)
                    {
                        if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_More.GetPersistentEventCount() != 0)
                        {
                            Audio_Down.Play();
                            ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_More.Invoke();
                        }
                    }
                    NavTimer = 0;
                    // Each repeat shortens the delay by 0.01 s while it is above 0.02 s. Starting
                    // from 0.15 s, the gaps run 0.15, 0.14, 0.13 and so on down to about 0.02 s.
                    if (NavTimeOut > 0.02f)
                        NavTimeOut -= 0.01f;
                }
            }

            // Stick values beyond ±0.75 count as held. Down wins over up, up over left, and left
            // over right.
            if (Globals.actions.MenuDown || Globals.device.LeftStickY.Value < -0.75f)
                NavDir = "down";
            else if (Globals.actions.MenuUp || Globals.device.LeftStickY.Value > 0.75f)
                NavDir = "up";
            else if (Globals.actions.MenuLeft || Globals.device.LeftStickX.Value < -0.75f)
                NavDir = "left";
            else if (Globals.actions.MenuRight || Globals.device.LeftStickX.Value > 0.75f)
                NavDir = "right";
            else
            {
                // Releasing resets the delay and the timer, so the next hold starts slowly again.
                // The first frame without input also replaces NavTimeOut's initial 0.
                NavDir = "none";
                NavTimeOut = 0.15f;
                NavTimer = 0;
            }

            // A fresh press steps once in the same frame. NavDir was set above, so the repeat
            // block only starts counting from the next frame.
            if (Globals.actions.MenuDown.WasPressed || Globals.device.LeftStickDown.WasPressed)
            {
                if (IndNum == ButtonsParent[ButtonsCollumn].transform.childCount - 1)
                { if (!DontWrap) SetIndicatorPos(0); }
                else
                    SetIndicatorPos(IndNum + 1);
            }
            if (Globals.actions.MenuUp.WasPressed || Globals.device.LeftStickUp.WasPressed)
            {
                if (IndNum == 0)
                { if (!DontWrap) SetIndicatorPos(ButtonsParent[ButtonsCollumn].transform.childCount - 1); }
                else
                    SetIndicatorPos(IndNum - 1);
            }

            if (Globals.actions.MenuLeft.WasPressed || Globals.device.LeftStickLeft.WasPressed)
            {
                if (ButtonsParent.Length > 1)
                {
                    if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Less.GetPersistentEventCount() != 0)
                    {
                        ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Less.Invoke();
                        Audio_Up.Play();
                    }
                    else if (ButtonsParent[Mathf.Clamp(ButtonsCollumn - 1, 0, ButtonsParent.Length)].transform.childCount >= IndNum + 1)
                    {
                        // Left first tries the item's UE_Less, and only without listeners moves
                        // one column left, not below 0, to a column with enough children to hold
                        // the current row.
                        ButtonsCollumn = Mathf.Clamp(ButtonsCollumn - 1, 0, ButtonsParent.Length);
                        SetIndicatorPos(IndNum);
                    }
                }
                else if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Less.GetPersistentEventCount() != 0)
                {
                    // In a single-column menu, left only fires UE_Less when it has persistent
                    // listeners, and otherwise does nothing and plays no sound.
                    ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Less.Invoke();
                    Audio_Up.Play();
                }
            }
            if (Globals.actions.MenuRight.WasPressed || Globals.device.LeftStickRight.WasPressed)
            {
                // Right checks for a column switch before UE_More, unlike left. It moves when a
                // next column exists with at least IndNum + 1 children, so from row 2 the next
                // column needs 3.
                if (ButtonsParent.Length > 1 && ButtonsCollumn + 1 < ButtonsParent.Length && ButtonsParent[ButtonsCollumn + 1].transform.childCount >= IndNum + 1)
                {
                    ButtonsCollumn = Mathf.Clamp(ButtonsCollumn + 1, 0, ButtonsParent.Length);
                    SetIndicatorPos(IndNum);
                }
                else if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_More.GetPersistentEventCount() != 0)
                {
                    ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_More.Invoke();
                    Audio_Down.Play();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            // A left click confirms only while the pointer is over the selected item, which
            // HoverCode makes the item under the mouse.
            if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().Hovering)
                ItemClick();
        }

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Globals.device.Action1.WasPressed)
        {
            // NoEnter blocks Space, Return and Action1, but not the mouse click above.
            if (!NoEnter)
                ItemClick();
        }
    }

    private void ItemClick()
    {
        // Both the confirm keys and the hover-checked mouse click route through here to the
        // selected item's UE_Click.
        ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Click.Invoke();
        Audio_Enter.Play();
    }

    public void Back()
    {
        // Reached both from the Close action in Update and from any caller wired to it.
        UE_Back.Invoke();
        Audio_Back.Play();
    }

    public void NextIndicatorPos(int i)
    {
        // Sets the row directly and moves the indicator, with none of the sounds or hover events
        // that SetIndicatorPos fires.
        if (ButtonsParent[ButtonsCollumn].transform.GetChild(i) != null)
            IndNum = i;
        else
            IndNum = i + 1;
        SelectIndicatorPos();
    }

    public void PrevIndicatorPos(int i)
    {
        // Same direct placement as NextIndicatorPos, used for backward steps.
        if (ButtonsParent[ButtonsCollumn].transform.GetChild(i) != null)
            IndNum = i;
        else
            IndNum = i - 1;
        SelectIndicatorPos();
    }

    public void SetIndicatorPos(int i)
    {
        // A target equal to IndNum skips both branches below, so no sound or hover exit fires, yet
        // the indicator is still placed and UE_Hover fires again.
        if (ButtonsParent[ButtonsCollumn].transform.childCount != 1) //Deathtry fix
        {
            // Moving tells the item selected until now that hover ended, also when wrapping around.
            if (i > IndNum)
            {
                Audio_Down.Play();
                if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum) != null && ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_HoverExit != null)
                    ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_HoverExit.Invoke();

                if (ButtonsParent[ButtonsCollumn].transform.GetChild(i) != null)
                    IndNum = i;
                else
                    IndNum = i + 1;
            }
            // Direction is judged by index alone, so a wrap from the last item to 0 goes through
            // this branch and plays the up sound.
            if (i < IndNum)
            {
                Audio_Up.Play();
                if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum) != null && ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_HoverExit != null)
                    ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_HoverExit.Invoke();

                if (ButtonsParent[ButtonsCollumn].transform.GetChild(i) != null)
                    IndNum = i;
                else
                    IndNum = i - 1;
            }

            // The indicator moves before UE_Hover fires, so hover listeners already see it on the
            // new item.
            SelectIndicatorPos();

            if (ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Hover != null)
                ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<HoverCode>().UE_Hover.Invoke();
        }
    }

    public void SelectIndicatorPos()
    {
        // Position is copied in world space. Size is copied only when ScaleIndicator is set, as
        // the item's own sizeDelta.
        SelectIndicator.GetComponent<RectTransform>().position = ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<RectTransform>().position;
        if (ScaleIndicator)
            SelectIndicator.GetComponent<RectTransform>().sizeDelta = ButtonsParent[ButtonsCollumn].transform.GetChild(IndNum).GetComponent<RectTransform>().sizeDelta;
    }
}
