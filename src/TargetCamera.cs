using UnityEngine;

public class TargetCamera : MonoBehaviour
{
    float preBlood;
    public static float sliderValue = 0;
    float rotationSpeed = 30;
    bool bLive = true;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // bLive makes the game-over sequence run only once a match. It fires only below zero, not at
        // exactly zero; a crystal refilled for the next match arms it again.
        if (ZombieModeManager.crystalBlood < 0 && bLive) {
            bLive = false;

            Player.bGameOver = true;
            Player.lifeValue = 0;
            GameOverC.bWin = false;
            Messenger.Broadcast("showGameOver");
        } else if (ZombieModeManager.crystalBlood != preBlood) {
            // Slider shows crystal health as a fraction of full health, recomputed only when
            // health changes.
            sliderValue = ZombieModeManager.crystalBlood/ZombieModeManager.fullCrystalBlood;
            preBlood = ZombieModeManager.crystalBlood;
            bLive = ZombieModeManager.crystalBlood >= 0;
        }       
    }
}
