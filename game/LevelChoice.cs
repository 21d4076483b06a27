/*
 * Controls one level-select button. It shows its mode's title, price, lock overlay and icon, and
 * on click either starts the mode or buys it. Unlock state is stored in PlayerPrefs under a key
 * per mode, where 1 means bought. Standard mode is always open and costs 0. While not playing,
 * Update finds the hidden widget fields from child objects by name and refreshes the display every
 * frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LevelChoice : MonoBehaviour {
    public prm.GameMode mode;
    public string TittleLevel;
    public int CostLevel;
    public bool StateLevel;

    [HideInInspector]
    public UILabel ButtonLabel;
    [HideInInspector]
    public UILabel LevelTittleLabel;
    [HideInInspector]
    public UILabel CostLevelLabel;
    [HideInInspector]
    public GameObject LockLevelGO;
    [HideInInspector]
    public UISprite StateLevelSprite;

    /// <summary>
    /// Every case writes StateLevel, title, cost, lock overlay visibility, icon name (locked
    /// variant when closed) and button text, PLAY or OPEN. The widget fields must already be
    /// assigned.
    /// </summary>
    public void SetUpLevelDesc() {
        switch (mode) {
            case prm.GameMode.standard:
                StateLevel = true;

                LevelTittleLabel.text = TittleLevel = "CRAZY STEVE";
                CostLevel = 0;
                CostLevelLabel.text = CostLevel.ToString();
                LockLevelGO.SetActive(!StateLevel);

                StateLevelSprite.spriteName = StateLevel ? "ico_crazy_steve" : "ico_crazy_steve_locked";
                ButtonLabel.text = StateLevel ? "PLAY" : "OPEN";

                break;
            case prm.GameMode.haunted:
                // The default of 0 means a mode that was never bought shows as locked.
                StateLevel = PlayerPrefs.GetInt("GameMode.haunted", 0) == 1;

                LevelTittleLabel.text = TittleLevel = "HAUNTED HOUSE";
                CostLevel = 10000;
                CostLevelLabel.text = CostLevel.ToString();
                LockLevelGO.SetActive(!StateLevel);

                StateLevelSprite.spriteName = StateLevel? "ico_haunted_house" : "ico_haunted_house_locked";
                ButtonLabel.text = StateLevel ? "PLAY" : "OPEN";

                break;
            case prm.GameMode.permanent:
                StateLevel = PlayerPrefs.GetInt("GameMode.permanent", 0) == 1;

                LevelTittleLabel.text = TittleLevel = "PERMANENT BONUS";
                CostLevel = 20000;
                CostLevelLabel.text = CostLevel.ToString();
                LockLevelGO.SetActive(!StateLevel);

                StateLevelSprite.spriteName = StateLevel ? "ico_permanent_bonus" : "ico_permanent_bonus-locked";
                ButtonLabel.text = StateLevel ? "PLAY" : "OPEN";

                break;
            case prm.GameMode.munchkin:
                StateLevel = PlayerPrefs.GetInt("GameMode.munchkin", 0) == 1;

                LevelTittleLabel.text = TittleLevel = "MUNCHKIN";
                CostLevel = 30000;
                CostLevelLabel.text = CostLevel.ToString();
                LockLevelGO.SetActive(!StateLevel);

                StateLevelSprite.spriteName = StateLevel ? "ico_munchkin" : "ico_munchkin_locked";
                ButtonLabel.text = StateLevel ? "PLAY" : "OPEN";

                break;

        }
    }

    void OnClick() {
        // Open mode: makes it the current mode, calls ReplayGame, and hides the level chooser.
        if (StateLevel) {
            prm.currentGameMode = mode;
            Singleton<Smash>.Instance.ReplayGame();
            Singleton<Smash>.Instance.GUI_ChooseLevelHide(); 
        }
        else {
            // A purchase needs a positive balance at least equal to the cost. For example, with a
            // balance of 15000, haunted (10000) can be bought, but munchkin (30000) cannot.
            if (prm.AllMoney >= CostLevel && prm.AllMoney > 0) { // Check money for level opening
                prm.AddMoney(-CostLevel);
                Singleton<Smash>.Instance.UpdateCounts();
                // Standard has no case here, because SetUpLevelDesc always marks it open, so it
                // never reaches this branch.
                switch (mode) {
                    case prm.GameMode.haunted:
                        StateLevel = true;
                        PlayerPrefs.SetInt("GameMode.haunted", 1);
                        break;
                    case prm.GameMode.permanent:
                        StateLevel = true;
                        PlayerPrefs.SetInt("GameMode.permanent", 1);
                        break;
                    case prm.GameMode.munchkin:
                        StateLevel = true;
                        PlayerPrefs.SetInt("GameMode.munchkin", 1);
                        break;
                }
                // Redraws so the button reads PLAY and the lock overlay is hidden.
                SetUpLevelDesc();
            }
            else {
                // Not enough money: shows the no-money panel and disables the level buttons'
                // colliders.
                Singleton<Smash>.Instance.PanelNoMoney.SetActive(true);
                Singleton<Smash>.Instance.DisableLevelColliders();
            }
        }

    }

	void Start () {
        SetUpLevelDesc();
	}
    void Update() {
        if (!Application.isPlaying) {
            for (int i = 0; i < transform.childCount;i++ ) {
                // Children are matched by exact name. The lock object and its cost label are
                // assigned only if still empty, and the cost label is the first UILabel under the
                // lock object.
                switch (transform.GetChild(i).name) {
                    case "Label Tittle":
                        LevelTittleLabel = transform.GetChild(i).GetComponent<UILabel>();
                        break;
                    case "Level Button Label":
                        ButtonLabel = transform.GetChild(i).GetComponent<UILabel>();
                        break;
                    case "Lock Sprite":
                        if (!LockLevelGO) LockLevelGO = transform.GetChild(i).gameObject;
                        if (!CostLevelLabel) CostLevelLabel = LockLevelGO.GetComponentInChildren<UILabel>();
                        break;
                    case "Sprite Level State":
                        StateLevelSprite = transform.GetChild(i).GetComponent<UISprite>();
                        break;
                }
            }
            SetUpLevelDesc();
        } 
    }
}
