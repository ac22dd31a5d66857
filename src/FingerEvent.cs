/*
 * Drives four on-screen arm textures and turns screen drags into view rotation. Start scales
 * layout values to the screen and records each arm's rest coordinate. Update then eases the arms
 * each frame toward an offset chosen by movement, firing or idle state. The drag handler turns the
 * controller's pitch and the player's yaw. It also sets bMove and bSmall, which Update reads to
 * keep the arms spread while a drag is in progress.
 */
using UnityEngine;

/// <summary>
/// A class of FingerEvent.
/// Record finger event.
/// </summary>
public class FingerEvent : MonoBehaviour
{
    private Vector2 beginFingerPos;
    private Quaternion lowerBodyDeltaRotation;
    private Quaternion lowerBodyDeltaRotation2;
    private Vector3 rotateVec3;
    private bool bFingerMoveEnable = true;
    public static float lSize = 15F;
    public static float lsSize = 8F;
    private float xBJ = 60F;
    private float yBtn = 425F;
    private float xLeftJoyStick = 280F;
    private float joyStickPressFingerIndex = -1F;
    public static float xRotateValue;
    public static float yRotateValue;
    private float xS;
    private float xSS;
    public GUITexture joyStickBg;
    public GUITexture joyStick;
    public GUITexture[] arms;
    private bool bFirstLarge;
    private bool bSmall;
    private bool bLarge;
    private float preTime;
    private float preTime2;
    private bool bMove;
    private float preDragTime;
    private float[] preArmsPos = new float[4];
    private bool bSmall2 = true;
    private int beginFingerIndex = -1;
    private float lsTime = 8F;

    // Use this for initialization
    void Start()
    {
        // Per-pixel rotation factor relative to an 800-wide layout: at a width of 1600 it is 0.5,
        // so a drag of the same physical share of the screen turns the view by the same amount.
        xSS = xS = 800F / Screen.width;

        // Width ratio against 800. For example, 1600 gives 2, so lSize becomes 30 and lsSize
        // becomes 16. lSize and lsSize are static, so they are rebuilt from their constants here
        // rather than multiplied.
        float ratio = Screen.width / 800F;
        xBJ *= ratio;
        lSize = 15F * ratio;
        lsSize = 8F * ratio;
        yBtn *= Screen.height / 480F;
        xLeftJoyStick *= ratio;

        // Rest positions: arms 0 and 1 move on y and arms 2 and 3 move on x, so the arms array
        // needs at least four entries.
        preArmsPos[0] = arms[0].pixelInset.y;
        preArmsPos[1] = arms[1].pixelInset.y;
        preArmsPos[2] = arms[2].pixelInset.x;
        preArmsPos[3] = arms[3].pixelInset.x;
    }

    // Update is called once per frame
    void Update()
    {
        // Restores the normal easing speed each frame; ShootArms may lower it to 4 for the pulse
        // phase of this frame only.
        lsTime = 8F;

        // Priority: movement wins over firing, and firing wins over idle.
        if (Player.moveSpeed != 0)
        {
            EnlargeArms();
        }
        else if (Player.bPressedFireBtn)
        {
            ShootArms();
        }
        else
        {
            // Re-arms the firing timer so the next burst starts its one-second full spread afresh.
            bFirstLarge = true;

            // While a drag is active (bMove set and bSmall clear), skips the shrink so the spread
            // set by the drag handler holds.
            if (!bSmall && bMove)
                return;

            SmallArms();
        }
    }

    public void FingerMoveEnable()
    {
        bFingerMoveEnable = true;
    }

    public void FingerMoveDisable()
    {
        bFingerMoveEnable = false;
    }

    private void ShootArms()
    {
        if (bFirstLarge)
        {
            preTime = Time.time;
            bFirstLarge = false;
        }

        // After one second of continuous fire, the arms pulse on a 0.2 s cycle: up to 0.1 s they
        // ease toward the smaller lsSize offset, up to 0.2 s toward the full lSize offset.
        if (Time.time - preTime > 1)
        {
            lsTime = 4F;

            float t = Time.time - preTime2;
            if (t <= 0.1F)
                SmallArms2();
            else if (t <= 0.2F)
                EnlargeArms();
            // Past 0.2 s no easing happens this frame; the cycle restarts from now.
            if (t > 0.2F)
            {
                preTime2 = Time.time;
                return;
            }
        }
        else
        {
            EnlargeArms();
        }
    }

    private void EnlargeArms()
    {
        Rect r = arms[0].pixelInset;
        // The Lerp factor is deltaTime * lsTime: at 0.016 s and 8 it is 0.128, so each frame
        // closes about 13% of the remaining gap. Arms 0 and 3 shift positively and arms 1 and 2
        // negatively.
        r.y = Mathf.Lerp(arms[0].pixelInset.y, preArmsPos[0] + lSize, Time.deltaTime * lsTime);
        arms[0].pixelInset = r;

        r = arms[1].pixelInset;
        r.y = Mathf.Lerp(arms[1].pixelInset.y, preArmsPos[1] - lSize, Time.deltaTime * lsTime);
        arms[1].pixelInset = r;

        r = arms[2].pixelInset;
        r.x = Mathf.Lerp(arms[2].pixelInset.x, preArmsPos[2] - lSize, Time.deltaTime * lsTime);
        arms[2].pixelInset = r;

        r = arms[3].pixelInset;
        r.x = Mathf.Lerp(arms[3].pixelInset.x, preArmsPos[3] + lSize, Time.deltaTime * lsTime);
        arms[3].pixelInset = r;
    }

    private void SmallArms2()
    {
        Rect r = arms[0].pixelInset;
        // Same pattern as EnlargeArms, but with the smaller lsSize offset.
        r.y = Mathf.Lerp(arms[0].pixelInset.y, preArmsPos[0] + lsSize, Time.deltaTime * lsTime);
        arms[0].pixelInset = r;

        r = arms[1].pixelInset;
        r.y = Mathf.Lerp(arms[1].pixelInset.y, preArmsPos[1] - lsSize, Time.deltaTime * lsTime);
        arms[1].pixelInset = r;

        r = arms[2].pixelInset;
        r.x = Mathf.Lerp(arms[2].pixelInset.x, preArmsPos[2] - lsSize, Time.deltaTime * lsTime);
        arms[2].pixelInset = r;

        r = arms[3].pixelInset;
        r.x = Mathf.Lerp(arms[3].pixelInset.x, preArmsPos[3] + lsSize, Time.deltaTime * lsTime);
        arms[3].pixelInset = r;
    }

    private void SmallArms()
    {
        Rect r = arms[0].pixelInset;
        // Eases each arm back to the rest coordinate recorded in Start.
        r.y = Mathf.Lerp(arms[0].pixelInset.y, preArmsPos[0], Time.deltaTime * lsTime);
        arms[0].pixelInset = r;

        r = arms[1].pixelInset;
        r.y = Mathf.Lerp(arms[1].pixelInset.y, preArmsPos[1], Time.deltaTime * lsTime);
        arms[1].pixelInset = r;

        r = arms[2].pixelInset;
        r.x = Mathf.Lerp(arms[2].pixelInset.x, preArmsPos[2], Time.deltaTime * lsTime);
        arms[2].pixelInset = r;

        r = arms[3].pixelInset;
        r.x = Mathf.Lerp(arms[3].pixelInset.x, preArmsPos[3], Time.deltaTime * lsTime);
        arms[3].pixelInset = r;
    }

    void ShowNextLead()
    {
        if(BtnClick.lead)
            BtnClick.lead.ShowNextLead();
    }

    void FingerGestures_OnFingerMove(DragGesture gesture)
    {
        if (!GameSniper.playerController || GameData.gameState != GameState.GAMEPLAY || !bFingerMoveEnable)
            return;

        // Drags in the left strip (280 px on an 800-wide screen, scaled) are ignored and left to
        // the joystick.
        if (gesture.Position.x <= xLeftJoyStick) return;

        // On release, bSmall lets Update shrink the arms again.
        if (gesture.State == GestureRecognitionState.Ended)
        {
            bSmall = true;
            bMove = false;
        }
        else
        {
            EnlargeArms();
            bMove = true;
            bSmall = false;
        }

        //drag 3
        if(Lead.bLead && BtnClick.lead.leadIndex == 22 && Lead.bHasLeft && !Lead.bHasRight)
        {
            // Setting the flag stops repeated drags from scheduling ShowNextLead again; the call
            // fires by name after 3.5 s.
            Lead.bHasRight = true;
            Invoke("ShowNextLead", 3.5F);
        }

        float dTime = gesture.ElapsedTime - preDragTime;
        preDragTime = gesture.ElapsedTime;
        float deltaY = gesture.DeltaMove.y * 1F;
        float deltaX = gesture.DeltaMove.x * 1F;
        // 0.0167 is about 1/60, so at fov 60 the fov term is about 1 and a zoomed, narrower fov
        // slows turning. For example, 0.5 * 60 * 0.0167 * 1 gives about 0.5 degrees per pixel.
        xS = xSS * Camera.mainCamera.fov * 0.0167f * GameData.sensitivityValue;
        // A vertical drag pitches the controller, with its sign inverted; a horizontal drag yaws
        // the player.
        float xSliding = -deltaY * xS;
        float ySliding = deltaX * xS;
        GameSniper.playerController.Rotate(xSliding, 0, 0);
        Transform oTransform = GameSniper.playerController.transform;
        rotateVec3 = oTransform.eulerAngles;
        // Forces the roll angle to zero after the pitch rotation.
        rotateVec3.z = 0F;
        oTransform.eulerAngles = rotateVec3;
        GameSniper.player.Rotate(0, ySliding, 0);
    }
}
