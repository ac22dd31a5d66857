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
        // bLive makes the game-over sequence run only once. It fires only below zero, not at
        // exactly zero.
        if (ZombieQModeManager.crystalBlood < 0 && bLive) {
            bLive = false;

            GameR.gameManager.SetbGameOver (true);
            PlayerRManager.player.setBlood(0);
            GameR.gameManager.SetbWin (false);
            OverUI.overUIScript.ShowGameOver ();
        } else if (ZombieQModeManager.crystalBlood != preBlood) {
            // Slider shows crystal health as a fraction of full health, recomputed only when
            // health changes.
            sliderValue = ZombieQModeManager.crystalBlood/ZombieQModeManager.fullCrystalBlood;
            preBlood = ZombieQModeManager.crystalBlood;
        }       
    }
}
