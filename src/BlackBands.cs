/*
 * Draws two black bands across the top and bottom of the screen from OnGUI and fades their alpha
 * in or out. Show, Hide and ForceShow set the starting alpha, direction and speed and start the
 * fade. OnGUI then moves the alpha each call and stops drawing only when a fade-out reaches zero.
 */
using UnityEngine;

public class BlackBands : MonoBehaviour
{
    public Texture BlackTexture;

    public float Speed = 0.33f;

    private float SpeedToUse = 0.33f;
    private float Direction = -1f;
    private float CurrentAlphaValue = 1f;
    private bool ItIsInProgress = false;
    private Color FadeColor = Color.white;

    public void Start()
    {
    }

    //------------------------------------------------------------------------

    public void OnGUI()
    {
        // Each band is a tenth of the screen height, so a 1080-pixel screen gets two 108-pixel
        // bands.
        float heightBand = Screen.height * 0.1f;
        if (ItIsInProgress)
        {
            // Alpha moves by SpeedToUse per second, so at 0.33 a full fade lasts about three
            // seconds.
            CurrentAlphaValue += Direction * SpeedToUse * Time.deltaTime;
            CurrentAlphaValue = Mathf.Clamp(CurrentAlphaValue, 0f, 1f);

            GUI.color = new Color(FadeColor.r, FadeColor.g, FadeColor.b, CurrentAlphaValue);

            GUI.depth = -999; // Put it in foreground to draw it over everything

            GUI.DrawTexture(new Rect(0, 0, Screen.width, heightBand), BlackTexture);
            GUI.DrawTexture(new Rect(0, Screen.height - heightBand, Screen.width, heightBand), BlackTexture);

            // A fade-in that reaches 1 keeps the bands drawn at full alpha.
            if (ItIsInProgress && Direction <= 0f && CurrentAlphaValue <= 0f)
            {
                ItIsInProgress = false;
            }
        }
    }

    //------------------------------------------------------------------------

    public void Hide(float forced_speed)
    {
        Hide();
        // Set after Hide(), which resets the speed to Speed.
        SpeedToUse = forced_speed;
    }

    public void Hide()
    {
        FadeColor = Color.black;
        SpeedToUse = Speed;
        Direction = -1f;
        CurrentAlphaValue = 1f;
        ItIsInProgress = true;
    }

    //------------------------------------------------------------------------

    public void Show(float forced_speed)
    {
        Show();
        SpeedToUse = forced_speed;
    }

    public void Show()
    {
        FadeColor = Color.black;
        SpeedToUse = Speed;
        Direction = 1f;
        CurrentAlphaValue = 0f;
        ItIsInProgress = true;
    }

    public void ForceShow()
    {
        FadeColor = Color.black;
        SpeedToUse = Speed;
        Direction = 1f;
        CurrentAlphaValue = 1f;
        ItIsInProgress = true;
    }
}
