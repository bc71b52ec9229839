/*
 * Pressing Space prints a random integer, 2 or 3, since Range excludes 4.
 */
using UnityEngine;

public class testScript : MonoBehaviour 
{
    void Start()
    {
	
	}


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Test();
        }
    }

    public void Test()
    {
        print(UnityEngine.Random.Range(2, 4));
    }
}
