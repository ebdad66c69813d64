/*
 * Builds a scrollable list of buttons from a fixed set of twelve skill types. Unlocked skills get
 * a clone of a filled template, and locked skills a clone of an empty one. Each filled button
 * shows per-level values and images, the name, the time, and either a description or the fighter's
 * health and damage. Skills already selected lose their Button component. The others turn green
 * and, when clicked, store the skill in the slot read from the ChangeSkill preference, then load
 * the hero menu, as Escape also does. The screen's top inset is applied to the title and scroll
 * view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillMenu : MonoBehaviour
{
    private bool isSoundOn = true;
    private GameObject skillButton;
    private GameObject skillButtonEmpty;
    private GameObject content;

    void Start()
    {
        // These lookups run before ShowMenu, which clones skillButton and clears content; the
        // templates must not sit under Content or the clear would destroy them.
        skillButton = GameObject.Find("SkillButton");
        skillButtonEmpty = GameObject.Find("SkillButtonEmpty");
        content = GameObject.Find("Content");
        ShowMenu();
        FixNotch();
        // The sound setting is read after ShowMenu, but it is only used by ClickSound when a click
        // comes later.
        isSoundOn = UserSettings.IsSoundOn();
    }

    private static void FixNotch()
    {
        // yValue is the gap between the screen top and the safe area top, converted to canvas
        // units and scaled by 0.2. For example, a 100 px gap at scale factor 2 gives 10.
        float yValue = (Screen.height - Screen.safeArea.yMax) / GameObject.Find("Canvas").GetComponent<Canvas>().scaleFactor * 0.2f;
        // The title grows by yValue and the scroll view moves down by the same amount, so the two
        // stay in line.
        GameObject.Find("TitleImage").GetComponent<RectTransform>().sizeDelta += Vector2.up * yValue;
        GameObject.Find("ScrollView").GetComponent<RectTransform>().anchoredPosition += Vector2.down * yValue;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseScene();
        }
    }

    /// <summary>
    /// Loads the scene before playing the click; the sound comes from skillButton in this scene, so
    /// it may be cut off when the load completes.
    /// </summary>
    private void CloseScene()
    {
        SceneManager.LoadScene("HeroMenuScene");
        ClickSound();
    }

    private void ShowMenu()
    {
        // Destroy is deferred until the end of the frame, so this loop still visits every existing
        // child.
        foreach (Transform child in content.transform)
        {
            Destroy(child.gameObject);
        }
        // The order of this list sets the button order. A locked skill still takes its slot as an
        // empty button.
        List<SkillType> existsSkills = new List<SkillType>();
        existsSkills.Add(SkillType.Shield);
        existsSkills.Add(SkillType.Heal);
        existsSkills.Add(SkillType.Thunder);
        existsSkills.Add(SkillType.Fire);
        existsSkills.Add(SkillType.Sword);
        existsSkills.Add(SkillType.Renew);
        existsSkills.Add(SkillType.Skelotons);
        existsSkills.Add(SkillType.Rat);
        existsSkills.Add(SkillType.Bats);
        existsSkills.Add(SkillType.BloodyEye);
        existsSkills.Add(SkillType.Scorpion);
        existsSkills.Add(SkillType.Crab);

        List<SkillType> skills = UserSettings.GetUnlockedSkills();
        List<SkillType> selectedSkills = UserSettings.GetSelectedSkills();
        foreach (SkillType type in existsSkills)
        {
            SkillInfo info = SkillInfo.GetSkillInfo(type);
            // A skill is shown as filled only if its type is among the unlocked skills.
            if (skills.Contains(info.type))
            {
           
                FighterInfo fighterInfo = info.GetFighterInfo();
                // Skills with no fighter info skip the reset. The null check on fighterInfo below
                // then decides which texts show.
                fighterInfo?.ResetExtras();
                GameObject button = Instantiate(skillButton, content.transform);
                // The scale is set back to 1 after the clone is parented under Content.
                button.transform.localScale = new Vector3(1f, 1f, 1f);

                // Child texts are matched by name, and a text with any other name is left as the
                // template had it.
                foreach (Text text in button.GetComponentsInChildren<Text>())
                {
                    if (text.name.Equals("SkillLevel0Text"))
                    {
                        // For all three level texts, Renew hides the value and Skelotons shows the
                        // infinity sign. Other skills show GetValue for that level index (0, 1 or
                        // 2).
                        if (type == SkillType.Renew)
                        {
                            text.gameObject.SetActive(false);
                        }
                        else if (type == SkillType.Skelotons)
                        {
                            text.text = "∞";
                        }
                        else
                        {
                            text.text = $"{info.GetValue(0)}";
                        }
                    }
                    else if (text.name.Equals("SkillLevel1Text"))
                    {
                        if (type == SkillType.Renew)
                        {
                            text.gameObject.SetActive(false);
                        }
                        else if (type == SkillType.Skelotons)
                        {
                            text.text = "∞";
                        }
                        else
                        {
                            text.text = $"{info.GetValue(1)}";
                        }
                    }
                    else if (text.name.Equals("SkillLevel2Text"))
                    {
                        if (type == SkillType.Renew)
                        {
                            text.gameObject.SetActive(false);
                        }
                        else if (type == SkillType.Skelotons)
                        {
                            text.text = "∞";
                        }
                        else
                        {
                            text.text = $"{info.GetValue(2)}";
                        }
                    }
                    else if (text.name.Equals("SkillLevelNameText"))
                    {
                        text.text = info.name;
                    }
                    else if (text.name.Equals("SkillLevelDescriptionText"))
                    {
                        // Fighter skills hide the description and show health and damage. Other
                        // skills show the description and hide those two.
                        if (fighterInfo != null)
                        {
                            text.gameObject.SetActive(false);
                        }
                        else
                        {
                            text.text = info.description;
                        }
                    }
                    else if (text.name.Equals("SkillLevelTimeText"))
                    {
                        // The time is shown with an s suffix, so 12 becomes "12s".
                        text.text = $"{info.time}s";
                    }
                    else if (text.name.Equals("SkillHealthText"))
                    {
                        if (fighterInfo != null)
                        {
                            text.text = $"{fighterInfo.GetHealth()}";
                        }
                        else
                        {
                            text.gameObject.SetActive(false);
                        }
                    }
                    else if (text.name.Equals("SkillDamageText"))
                    {
                        if (fighterInfo != null)
                        {
                            text.text = $"{fighterInfo.GetDamage()}";
                        }
                        else
                        {
                            text.gameObject.SetActive(false);
                        }
                    }
                }

                foreach (Image image in button.GetComponentsInChildren<Image>())
                {
                    if (image.name.Equals("Level0"))
                    {
                        // Level images are loaded from UI using the name GetImage returns for each
                        // level index.
                        image.sprite = Resources.Load<Sprite>("UI/" + info.GetImage(0));
                    }
                    else if (image.name.Equals("Level1"))
                    {
                        image.sprite = Resources.Load<Sprite>("UI/" + info.GetImage(1));
                    }
                    else if (image.name.Equals("Level2"))
                    {
                        image.sprite = Resources.Load<Sprite>("UI/" + info.GetImage(2));
                    }
                    else if (image.name.Equals("EffectTypeImage"))
                    {
                        // Six skill types use the first sprite of their own unit sheet. All other
                        // skills index into the items sheet by imgIndex.
                        if (type == SkillType.Crab)
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/creep_spidercrap")[0];
                        }
                        else if (type == SkillType.Rat)
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/creep_rat")[0];
                        } else if (type == SkillType.Skelotons)
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/unit_skeloton")[0];
                        }
                        else if (type == SkillType.Scorpion)
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/creep_scorpion")[0];
                        }
                        else if (type == SkillType.Bats)
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/creep_bat")[0];
                        }
                        else if (type == SkillType.BloodyEye)
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/creep_bloodeye")[0];
                        }
                        else
                        {
                            image.sprite = Resources.LoadAll<Sprite>("Units/items")[info.imgIndex];
                        }
                    }
                }

                // A selected skill stays listed but cannot be clicked, since its Button is
                // removed.
                if (selectedSkills.Contains(type))
                {
                    Destroy(button.GetComponent<Button>());
                }
                else
                {
                    // The parsed green marks buttons that can still be picked.
                    ColorUtility.TryParseHtmlString("#1e7e14", out Color color);
                    button.GetComponent<Image>().color = color;
                    // info is declared inside the loop, so each listener captures its own skill.
                    button.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnClickSkillButton(info);
                    });
                }
            }
            else
            {
               // Locked skills get the empty template, scaled back to 1 like filled buttons.
               Instantiate(skillButtonEmpty, content.transform).transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }

    private void OnClickSkillButton(SkillInfo info)
    {
        // The slot index comes from the ChangeSkill preference and is 0 when unset.
        UserSettings.SetSkill(PlayerPrefs.GetInt("ChangeSkill", 0), info.type);
        SceneManager.LoadScene("HeroMenuScene");
        ClickSound();
    }

    private void ClickSound()
    {
        if (isSoundOn)
        {
            // Plays the AudioSource on the template object, not on the clicked button.
            skillButton.GetComponent<AudioSource>().Play();
        }
    }
}
