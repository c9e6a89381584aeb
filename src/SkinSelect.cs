/*
 * Runs a skin carousel. Start loads the skin list and the unlocked list from MasterManager, turns
 * the saved skin id into an index and calls AdjustPositions. The scroll wheel or the Equip buttons
 * then move the index by one, toggle the side icons and call AdjustPositions again, which shows
 * the centre skin and either equips it or shows its unlock text. selectedSkinIndex is the state
 * every method reads, and skinIcons is used as left, centre and right through indices 0, 1 and 2.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class SkinSelect : MonoBehaviour
{
    public int selectedSkinIndex;
    public SkinIcon[] skinIcons;
    public Skin[] skins;
    public TextMeshProUGUI nameText;
    public static SkinSelect Instance;

    //Locked display
    public GameObject lockedDisplay;
    public TextMeshProUGUI lockedText;
    public List<Skin> unlockedSkins = new List<Skin>();

    public AudioClip selectSkin;
    public AudioSource aS;

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {

        Debug.Log("START");
        skins = MasterManager.Instance.playerSkins;
        unlockedSkins = MasterManager.Instance.unlockedPlayerSkins;

        // PlayerPrefs.GetInt returns 0 when nothing was saved, so the skin with id 0 is looked up
        // then. An id with no match gives -1, which the check below turns into index 0.
        selectedSkinIndex = IndexOfSkin(PlayerPrefs.GetInt("skin"));

        if (selectedSkinIndex < 0 || selectedSkinIndex >= skins.Length)
        {
            selectedSkinIndex = 0;
        }
        AdjustPositions();
    }

    /// <summary>
    /// Searches skins in order by id and returns the first match's position, or -1 after logging an
    /// error.
    /// </summary>
    public int IndexOfSkin(int id)
    {for(int i = 0; i < skins.Length; i++)
        {
            if (skins[i].id == id)
            {
                return i;
            }
        }
        Debug.LogError("Bruh");
        return -1;
    }

    void Update()
    {
        float scroll = Input.GetAxis("Mouse ScrollWheel");

        // The wheel must pass 0.5 in a single reading, and each such frame moves at most one skin.
        if (scroll > 0.5f)
        {
            if (selectedSkinIndex < skins.Length - 1)
            {
                EquipRight();
            }
        }
        else if (scroll < -0.5f)
        {
            if (selectedSkinIndex > 0)
            {
                EquipLeft();
            }
        }
    }
    
    /// <summary>
    /// Callers must keep the index in range; Update checks it before calling. Example with five
    /// skins: moving from 1 to 0 hides the left icon and shows the right one.
    /// </summary>
    public void EquipLeft()
    {
        aS.PlayOneShot(selectSkin);
        selectedSkinIndex--;
        if (selectedSkinIndex == 0)
        {
            skinIcons[0].gameObject.SetActive(false);
            skinIcons[2].gameObject.SetActive(true);
        }
        else
        {
            skinIcons[2].gameObject.SetActive(true);
        }
        AdjustPositions();
    }
    
    public void EquipRight()
    {
        aS.PlayOneShot(selectSkin);
        selectedSkinIndex++;
        if (selectedSkinIndex == skins.Length - 1)
        {
            skinIcons[2].gameObject.SetActive(false);
            skinIcons[0].gameObject.SetActive(true);
        }
        else
        {
            skinIcons[0].gameObject.SetActive(true);
        }
        AdjustPositions();
    }

    public void EquipSkin(Skin s)
    {
        MasterManager.Instance.equippedSkin = s;
        PlayerPrefs.SetInt("skin", s.id);

        nameText.text = skins[selectedSkinIndex].skinName;

    }
    
    public void AdjustPositions()
    {
        if (selectedSkinIndex == 0)
        {
            skinIcons[0].gameObject.SetActive(false);
        }
        if (selectedSkinIndex == skins.Length-1)
        {
            skinIcons[2].gameObject.SetActive(false);
        }

        // Only the centre icon gets a sprite; the side icons are only shown or hidden.
        skinIcons[1].Initialise(skins[selectedSkinIndex]);

        // SkinIsUnlocked compares ids, so the selected skin's id is passed, not its index.
        if (SkinIsUnlocked(skins[selectedSkinIndex].id))
        {
            HideLockedDisplay();
            EquipSkin(skins[selectedSkinIndex]);
        }
        else
        {
            // A locked skin is shown but not equipped, so MasterManager's equipped skin and the
            // saved PlayerPrefs id keep their previous values.
            ShowLockedDisplay();
        }

    }

    public void ShowLockedDisplay()
    {
        nameText.gameObject.SetActive(false);
        lockedDisplay.SetActive(true);
        lockedText.text = skins[selectedSkinIndex].unlockDescription;
    }

    public void HideLockedDisplay()
    {
        nameText.gameObject.SetActive(true);
        lockedDisplay.SetActive(false);
    }

    public bool SkinIsUnlocked(int id)
    {
        for(int i = 0; i < unlockedSkins.Count; i++)
        {
            if (unlockedSkins[i].id == id)
            {
                return true;
            }
        }
        return false;
    }
}
