/*
 * Recolours an object while left shift is held and Vision is the dolphin's active sonar ability.
 * On press, it saves the material's colour and texture. It then applies a flat colour chosen by
 * Interest and lights an attached Light in that colour. On release it restores the saved look.
 * Interest comes from the inspector or from scripts such as TheRightTrigger.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.ExtensionMethods;
using UnityEngine;

public class Sonarable : MonoBehaviour
{
    public Material Material { get; private set; }
    public DolphinController DolphinController { get; private set; }
    public bool IsSonarVisionSkillActive
    {
        get { return DolphinController.AbilityCollection.ActiveAbility.Type == Assets.Scripts.Common.SonarAbilityType.Vision; }
    }

    public enum ObjectInterest
    {
        None = 0,
        Danger,
        Success,
        Activeble,
    }

    /// <summary>
    /// Picks both the flat material colour and the halo colour in DecideColor.
    /// </summary>
    public ObjectInterest Interest;

    Color colorBackup;
    Texture textureBackup;
    /// <summary>
    /// Set only when a backup was taken, so a release without a matching press restores nothing.
    /// </summary>
    bool isBackedUp;
    // Use this for initialization
    void Start()
    {
        DolphinController = this.GetGameObjectComponent<DolphinController>("Dolphin");
        // SingleOrDefault gives null when the renderer has no material and throws when it has more
        // than one.
        Material = GetComponent<Renderer>().materials.SingleOrDefault();
    }

    // Update is called once per frame
    void Update()
    {
        // Backups are taken on press and restored on release. Restoring only happens if Vision is
        // still the active ability at release and the backups were taken.
        if (Input.GetKeyDown(KeyCode.LeftShift) && IsSonarVisionSkillActive)
        {
            this.colorBackup = this.Material.color;
            this.textureBackup = this.Material.mainTexture;
            this.isBackedUp = true;

            this.Material.mainTexture = null;
            // The colour is chosen at press time; Interest changes while shift is held appear only
            // on the next press.
            this.Material.color = DecideColor();

            this.ActivateInterestHallo();
        }

        if (Input.GetKeyUp(KeyCode.LeftShift) && IsSonarVisionSkillActive && this.isBackedUp)
        {
            this.Material.color = colorBackup;
            this.Material.mainTexture = textureBackup;
            this.isBackedUp = false;

            this.DeactivateInterestHallo();
        }
    }

    private void ActivateInterestHallo()
    {
        // Objects with no interest get the flat white colour but no halo.
        if (this.Interest == ObjectInterest.None)
            return;

        // Without a Light component on this object, the halo steps are skipped.
        if (this.GetComponent("Light") == null)
            return;

        Light hallo = this.GetComponent<Light>();
        hallo.color = this.DecideColor();
        hallo.enabled = true;
    }

    private void DeactivateInterestHallo()
    {
        if (this.GetComponent("Light") == null)
            return;

        Light hallo = this.GetComponent<Light>();
        hallo.enabled = false;
    }

    private Color DecideColor()
    {
        // Danger gives red-orange (1, 0.1, 0), Success green, and Activeble blue. None and any
        // other value give white.
        switch (this.Interest)
        {
            case ObjectInterest.Danger:
                return new Color(1, 0.1f, 0);
            case ObjectInterest.Success:
                return new Color(0, 1, 0);
            case ObjectInterest.Activeble:
                return new Color(0, 0.2f, 1);
            case ObjectInterest.None:
            default:
                return new Color(1, 1, 1);
        }
    }
}
