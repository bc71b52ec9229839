/*
 * Plays a cutscene as a series of objects shown one at a time. Update advances when the timer
 * passes StepTime, or the StepTimes entry for the next step if that array is filled. It also
 * advances when Space or Action1 is pressed after MinStepTime. GoToStep shows one step and sets
 * the hint to Next, or Continue on the last step. Going past the last step fires UE_End and stops.
 */
using UnityEngine;
using UnityEngine.Events;

public class CutsceneCode : MonoBehaviour
{
    public GameObject[] Step;
    float StepTimer;
    public float StepTime;
    public float MinStepTime;
    public float[] StepTimes;
    int StepNum;
    public UnityEvent UE_End;

    /// <summary>
    /// Update acts only while this is Cutscene. GoToStep sets Done past the last step, and any
    /// later GoToStep with a valid index resumes.
    /// </summary>
    string State = "Cutscene";
    public bool SyncAudioWithThis;

    // Start is called before the first frame update
    void Start()
    {
        StepTimer = 0;
        if (SyncAudioWithThis)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (State == "Cutscene")
        {
            StepTimer += Time.deltaTime;
            if (StepTimes.Length == 0)
            {
                if (StepTimer > StepTime)
                {
                    GoToStep(StepNum);
                }
            }
            else
            {
                // StepTimes is indexed by the next step to show, so it needs an entry for every
                // step. The timer counts from the last GoToStep, which resets it.
                if (StepTimer > StepTimes[StepNum])
                {
                    print(StepTimer + " / " + StepTimes[StepNum]);
                    GoToStep(StepNum);
                }
            }
            if (Input.GetKeyDown(KeyCode.Space) || Globals.device.Action1.WasPressed)
            {
                if (StepTimer > MinStepTime)
                {
                    GoToStep(StepNum);
                }
            }
        }
    }

    public void GoToStep(int i)
    {
        print("going to step: " + i + " / " + Step.Length);
        // After showing step i, StepNum becomes i + 1, the next step to show. Calling with i equal
        // to Step.Length ends the cutscene.
        StepNum = i;
        if (i >= Step.Length)
        {
            UE_End.Invoke();
            State = "Done";
        }
        else
        {
            for (int k = 0; k < Step.Length; k++)
            {
                Step[k].SetActive(false);
            }
            Step[i].SetActive(true);
            StepNum++;
            if (StepNum < Step.Length)
            {
                Standard.ins.MBP.ShowBtns("Next");
            }
            else
            {
                Standard.ins.MBP.ShowBtns("Continue");
            }
            State = "Cutscene";
        }
        StepTimer = 0;
    }

    public void SetStepTime(float f)
    {
        StepTime = f;
    }
}
