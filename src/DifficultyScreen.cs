/*
 * Keeps a three-button difficulty picker in step with MasterManager. Each select method returns
 * the previously pressed button's animator to Normal, triggers Pressed on its own button and
 * stores the choice through SetDifficulty. Custom mode also stores a flag count, which comes from
 * a four-entry dropdown or a typed number. OnEnable replays the stored difficulty so the screen
 * shows the saved state whenever it opens.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DifficultyScreen : MonoBehaviour
{

    public Animator customConjuror;
    public Animator apprentice;
    public Animator mage;

    public Color deselectedColor;
    public MasterManager mm;

    public TMP_Dropdown flagDropdown;

    public TMP_InputField flagInput;

    // Start is called before the first frame update
    void Start()
    {
       
    }

    private void OnEnable() {
        // Falls back to the MasterManager singleton when no reference was assigned, because every
        // handler below reads it.
        if (!mm) {
            mm = MasterManager.Instance;
        }

        switch (mm.currentDifficulty) {
            case difficulty.custom:
                OnCustomConjurorSelect();
                break;
            case difficulty.apprentice:
                OnApprenticeSelect();
                break;
            case difficulty.mage:
                OnMageSelect();
                break;
            default:
                return;
        }
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    public void OnCustomConjurorSelect() {
        // These checks read the difficulty before SetDifficulty changes it, so they must stay
        // ahead of that call.
        if (mm.currentDifficulty == difficulty.apprentice) {
            apprentice.SetTrigger("Normal");
        } else if (mm.currentDifficulty == difficulty.mage) {
            mage.SetTrigger("Normal");
        }
        flagInput.text = mm.difficultyData.flagCount.ToString();
        mm.SetDifficulty(difficulty.custom, mm.difficultyData.flagCount);

       // Maps the stored count to a dropdown index, the reverse of OnFlagChange: -1 to 3, 3 to 2,
       // 1 to 1 and 0 to 0. Any other count, such as a typed 5, leaves the dropdown where it was.
       switch(mm.difficultyData.flagCount) {
            case -1:
                flagDropdown.value = 3;
                break;
            case 3:
                flagDropdown.value = 2;
                break;
            case 1:
                flagDropdown.value = 1;
                break;
             case 0:
                flagDropdown.value = 0;
                break;
        }

        customConjuror.SetTrigger("Pressed");
    }

    public void OnFlagChange() {
        int val = flagDropdown.value;
        Debug.Log(val);
        int flags = 0;
        // An index outside 0 to 3 leaves flags at 0.
        switch (val) {
            case 0:
                flags = 0;
                break;
            case 1:
                flags = 1;
                break;
            case 2:
                flags = 3;
                break;
            case 3:
                flags = -1;
                break;
        }
        mm.SetDifficulty(difficulty.custom, flags);
    }

    public void FlagSubmit() {
        int num;
        // Only non-negative integers are accepted, so the -1 stored by dropdown index 3 cannot be
        // typed. Unparsable text is ignored and stays in the field.
        if (int.TryParse(flagInput.text, out num) && num >= 0) {
            mm.SetDifficulty(difficulty.custom, num);
        }
    }

    public void OnApprenticeSelect() {
        if (mm.currentDifficulty == difficulty.custom) {
            customConjuror.SetTrigger("Normal");
        }
        else if (mm.currentDifficulty == difficulty.mage)
        {
            mage.SetTrigger("Normal");
        }
        apprentice.SetTrigger("Pressed");

        // Both apprentice and mage store a flag count of 0.
        mm.SetDifficulty(difficulty.apprentice, 0);
    }
    public void OnMageSelect() {
        if (mm.currentDifficulty == difficulty.custom)
        {
            customConjuror.SetTrigger("Normal");
        }
        else if (mm.currentDifficulty == difficulty.apprentice)
        {
            apprentice.SetTrigger("Normal");
        }
        mm.SetDifficulty(difficulty.mage, 0);

        mage.SetTrigger("Pressed");
    }
}
