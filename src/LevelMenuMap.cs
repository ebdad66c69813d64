/*
 * Runs the level-select map: it pans with drag and arrow keys, clamps the view inside fixed world
 * limits, and turns a press-and-release on an open level node into a level dialog. While the
 * dialog exists, Update handles only Escape. Closing the dialog starts a short countdown before
 * clicks count again. The Fight button saves the chosen level as the enemy and loads the scene
 * that matches the level's kind. The camera position restored in Start comes from the node saved
 * on the last click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelMenuMap : MonoBehaviour
{

    /// <summary>
    /// Pan speed in world units per second.
    /// </summary>
    private const float arrowKeyNavigationSpeed = 2.5f;
    /// <summary>
    /// World-space limits that the visible edges of the view may not cross.
    /// </summary>
    private const float cameraMaxX = 6;
    private const float cameraMinX = -5;
    private const float cameraMaxY = 12.5f;
    private const float cameraMinY = -2;

    private Camera Camera;
    /// <summary>
    /// The node hit on press. A release counts as a click only if it hits an object with the same
    /// name.
    /// </summary>
    private GameObject gameObjectOnButtonDown;
    private bool isSoundOn = true;
    private float lastWidth;
    private Drag Drag;
    private GameObject levelDialog;
    /// <summary>
    /// Seconds left during which clicks are ignored, so the tap that closed the dialog is not read
    /// as a map click.
    /// </summary>
    private float lastDialogClose = 0;


    // Use this for initialization
    private void Start()
    {
        Camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        Drag = GetComponent<Drag>();
        GameObject.Find("InfoButton").GetComponent<Button>().onClick.AddListener(CloseScene);
        // Restores the saved map position but keeps this object's own z.
        var p = UserSettings.GetLevelMapPosition();
        Camera.transform.position = new Vector3(p.x, p.y, transform.position.z);
        isSoundOn = UserSettings.IsSoundOn();
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    // Update is called once per frame
    private void Update()
    {
        // The size is recomputed only when the width changes, for example after a rotation.
        // Portrait uses height/width*2, so 1080x1920 gives about 3.56, while landscape stays at 2.
        if (lastWidth != Screen.width)
        {
            lastWidth = Screen.width;
            Camera.orthographicSize = Screen.height > Screen.width ? ((float)Screen.height) / Screen.width * 2 : 2f;
        }

        // Escape closes the open dialog first and leaves the scene only when no dialog is up.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (levelDialog)
            {
                CloseLevelDialog();
            }
            else
            {
                CloseScene();
            }
        }

        if (levelDialog)
        {
            return;
        }

        // Once the countdown passes zero, clicks resume on the next frame.
        if (lastDialogClose <= 0)
        {
            CheckClicks();
        }
        else
        {
            lastDialogClose -= Time.deltaTime;
        }
        Drag.UpdateDrag();

        if (Input.GetKey(KeyCode.RightArrow))
        {
            transform.Translate(new Vector3(arrowKeyNavigationSpeed * Time.deltaTime, 0));
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            transform.Translate(new Vector3(-arrowKeyNavigationSpeed * Time.deltaTime, 0));
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            transform.Translate(new Vector3(0, -arrowKeyNavigationSpeed * Time.deltaTime));
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            transform.Translate(new Vector3(0, arrowKeyNavigationSpeed * Time.deltaTime));
        }

        // Max edges are clamped first, then the bounds are recomputed and the min edges are
        // clamped. If the view is wider than the 11-unit range, the min clamp is applied last and
        // wins. For example, extents.x 2 with max 6 puts the center at 4.
        Bounds b = OrthographicBounds(Camera);
        if (b.max.x > cameraMaxX)
        {
            transform.position = new Vector3(cameraMaxX - b.extents.x, transform.position.y, transform.position.z);
        }
        if (b.max.y > cameraMaxY)
        {
            transform.position = new Vector3(transform.position.x, cameraMaxY - b.extents.y, transform.position.z);
        }

        b = OrthographicBounds(Camera);
        if (b.min.x < cameraMinX)
        {
            transform.position = new Vector3(cameraMinX + b.extents.x, transform.position.y, transform.position.z);
        }
        if (b.min.y < cameraMinY)
        {
            transform.position = new Vector3(transform.position.x, cameraMinY + b.extents.y, transform.position.z);
        }
    }
    /// <summary>
    /// Height is twice the orthographic size and width is height times the aspect ratio. Size 2 on
    /// a 16:9 screen gives about 7.11 by 4, centered on the camera with zero depth.
    /// </summary>
    private static Bounds OrthographicBounds(Camera camera)
    {
        float screenAspect = ((float)Screen.width) / Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }

    private void CheckClicks()
    {
        // -1 queries the mouse pointer, while a touch uses the first finger's id. Either way,
        // presses over UI elements are ignored.
        int touchId = -1;
        if (Input.touches.Length != 0)
        {
            touchId = Input.GetTouch(0).fingerId;
        }

        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject(touchId))
        {
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // A zero-direction ray returns the collider lying under the world point.
            RaycastHit2D hit = Physics2D.Raycast(Camera.ScreenToWorldPoint(pos), Vector2.zero);
            if (hit)
            {
                gameObjectOnButtonDown = hit.transform.gameObject;
            }
        }

        if (Input.GetMouseButtonUp(0) && !EventSystem.current.IsPointerOverGameObject(touchId))
        {
            Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            RaycastHit2D hit = Physics2D.Raycast(Camera.ScreenToWorldPoint(pos), Vector2.zero);
            // Only objects tagged as level nodes count, and nodes whose path is closed are
            // ignored.
            if (hit && gameObjectOnButtonDown && gameObjectOnButtonDown.name.Equals(hit.transform.gameObject.name) && hit.transform.gameObject.tag.Equals("LevelMenuHero"))
            {
                var hero = hit.transform.gameObject.GetComponent<LevelMenuHero>();
                if (hero.isPathUnlocked)
                {
                    ShowLevelDialog(hero);
                    // Saves the clicked node so the map reopens around it.
                    UserSettings.SaveLevelMapPosition(hit.transform.gameObject);
                    ClickSound();
                }
            }
        }
    }

    private void ShowLevelDialog(LevelMenuHero hero)
    {
        var info = LevelInfo.GetLevelInfo(hero.type);
        var heroInfo = HeroInfo.GetHeroInfo(info.type);
        // Dialog elements are located by global name lookup right after instantiation. Parts a
        // level doesn't need are destroyed rather than hidden.
        levelDialog = Instantiate(Resources.Load("Prefabs/Dialogs/LevelDialog")) as GameObject;
        GameObject.Find("HeroImage").GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Units/" + heroInfo.image)[0];
        GameObject.Find("HeroImage").GetComponent<Image>().transform.localScale = new Vector3(heroInfo.imageScale, heroInfo.imageScale, heroInfo.imageScale);
        GameObject.Find("LifeText").GetComponent<Text>().text = "" + info.health;
        GameObject.Find("DamageText").GetComponent<Text>().text = "" + info.damage;
        GameObject.Find("RegenerationText").GetComponent<Text>().text = "" + info.regen;
        GameObject.Find("DescriptionText").GetComponent<Text>().text = info.GetDescription();
        if (info.IsTowerDefense())
        {
            Destroy(GameObject.Find("DamageImage"));
            Destroy(GameObject.Find("RegenImage"));
        }
        GameObject.Find("LevelDialogTitle").GetComponent<Text>().text = info.GetTitle();
        GameObject.Find("TrophyText").GetComponent<Text>().text = info.GetTrophyRequirements();


        // There are six unit slots. Empty slots are destroyed, and fighters past the sixth are not
        // shown.
        for (int i = 0; i < 6; i++)
        {
            if (i < info.figthers.Count)
            {
                var fighterInfo = FighterInfo.GetFighterInfo(info.figthers[i]);
                GameObject.Find("Unit" + (i + 1) + "Image").GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
            }
            else
            {
                Destroy(GameObject.Find("Unit" + (i + 1) + "Image"));
            }
        }

        // There are five skill slots, handled the same way as the unit slots.
        for (int i = 0; i < 5; i++)
        {
            if (i < info.skills.Count)
            {
                var si = SkillInfo.GetSkillInfo(info.skills[i]);
                GameObject.Find("Skill" + (i + 1) + "Image").GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/" + si.images[0]);
            }
            else
            {
                Destroy(GameObject.Find("Skill" + (i + 1) + "Image"));
            }
        }

        // With both rewards, the unit goes in slot 1 and the skill in slot 2. With a single
        // reward, it takes slot 1 and slot 2 is removed. With none, every reward element is
        // removed.
        if (info.skillreward == SkillType.None && info.unitReward == FighterType.None)
        {
            Destroy(GameObject.Find("Reward1Image"));
            Destroy(GameObject.Find("Reward2Image"));
            Destroy(GameObject.Find("RewardsText"));
        }
        else if (info.skillreward != SkillType.None && info.unitReward != FighterType.None)
        {
            SetUnitRewardImage(info, "Reward1Image");
            SetSkillRewardImage(info, "Reward2Image");
        }
        else if (info.skillreward != SkillType.None)
        {
            SetSkillRewardImage(info, "Reward1Image");
            Destroy(GameObject.Find("Reward2Image"));
        }
        else
        {
            SetUnitRewardImage(info, "Reward1Image");
            Destroy(GameObject.Find("Reward2Image"));
        }

        // The lambda captures this level's info. Each dialog is a fresh instance, so listeners
        // don't pile up.
        GameObject.Find("LevelDialogFightButton").GetComponent<Button>().onClick.AddListener(() => OnClick(info));
        GameObject.Find("LevelDialogCloseButton").GetComponent<Button>().onClick.AddListener(CloseLevelDialog);
    }

    private static void SetSkillRewardImage(LevelInfo info, string image)
    {
        var si = SkillInfo.GetSkillInfo(info.skillreward);
        GameObject.Find(image).GetComponent<Image>().sprite = Resources.Load<Sprite>("UI/" + si.images[0]);
    }

    private static void SetUnitRewardImage(LevelInfo info, string image)
    {
        var fighterInfo = FighterInfo.GetFighterInfo(info.unitReward);
        GameObject.Find(image).GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Units/preview")[fighterInfo.previewImageIndex];
    }

    private void OnClick(LevelInfo info)
    {
        UserSettings.SetEnemy(info);

        // The first matching level kind picks the scene. The checks run in this order, and "Game"
        // is the fallback.
        if (info.IsFarmingLevel())
        {
            SceneManager.LoadScene("GameFarming");
        }
        else if (info.IsBossLevel())
        {
            SceneManager.LoadScene("GameBoss");
        }
        else if (info.IsWarlordLevel())
        {
            SceneManager.LoadScene("GameWarlord");
        }
        else if (info.IsConfrontation())
        {
            SceneManager.LoadScene("GameConfrontation");
        }
        else if (info.IsTowerDefense())
        {
            SceneManager.LoadScene("GameTowerDefense");
        }
        else if (info.IsConquerLevel())
        {
            SceneManager.LoadScene("GameConquer");
        }
        else if (info.IsDota())
        {
            SceneManager.LoadScene("GameDota");
        }
        else
        {
            SceneManager.LoadScene("Game");
        }

        ClickSound();
    }

    private void ClickSound()
    {
        if (isSoundOn)
        {
            Camera.GetComponent<AudioSource>().Play();
        }
    }
    /// <summary>
    /// Returns to the hero menu, whether triggered by Escape or the info button.
    /// </summary>
    private void CloseScene()
    {
        SceneManager.LoadScene("HeroMenuScene");
        ClickSound();
    }

    private void CloseLevelDialog()
    {
        Destroy(levelDialog);
        // Starts the 0.2-second click cooldown checked in Update.
        lastDialogClose = 0.2f;
        ClickSound();
    }
}
