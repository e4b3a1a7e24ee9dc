/*
 * Flash sets alpha to 1 and moves the object named WhiteSheet forward to z = -19. Each frame,
 * Update then multiplies alpha by flashingDecayFactor until it is 0.05 or below, and moves the
 * sheet back to z = 20.
 */
using UnityEngine;

public class WhiteSheetControl : MonoBehaviour
{
    public float flashingDecayFactor = 0.9f; //the delay rate that makes alpha fade gradually to 0

    private float colorTransparencyNumber;
    private bool flashFlag;
    private Color color;


    // Use this for initialization
    void Start()
    {
        // The base color is cached once; later frames change only its alpha.
        color = GetComponent<Renderer>().material.color;
    }

    // Update is called once per frame
    void Update()
    {
        if (!flashFlag)
            return;

        // With factor 0.9, alpha after k frames is 0.9^k, and 0.9^29 ≈ 0.047 is the first value at
        // or below 0.05, so the flash ends on the 30th frame.
        if (colorTransparencyNumber <= 0.05f)
            flashFlag = false;

        // The color is applied before decaying, so each frame shows the previous frame's alpha,
        // starting at 1.
        GetComponent<Renderer>().material.color = color;
        colorTransparencyNumber *= flashingDecayFactor;
        color.a = colorTransparencyNumber;

        if (flashFlag == false)
        {
            GameObject tempWhitesheet = GameObject.Find("WhiteSheet");
            // Translate moves by the difference to 20, putting the sheet back at z = 20.
            tempWhitesheet.transform.Translate(new Vector3(0, 0, 20 - tempWhitesheet.transform.position.z));
        }
    }

    public void Flash()
    {
        colorTransparencyNumber = 1.0f;
        color.a = colorTransparencyNumber;
        flashFlag = true;

        GameObject tempWhitesheet = GameObject.Find("WhiteSheet");
        tempWhitesheet.transform.Translate(new Vector3(0, 0, (-19 - tempWhitesheet.transform.position.z)));
    }

}
