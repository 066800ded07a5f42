/*
 * Sonar abilities the dolphin can have; the HUD shows one sprite for each.
 */
namespace Assets.Scripts.Common
{
    public enum SonarAbilityType
    {
        Unknown,
        Vision,
        Activate,
        ShockWave
    }
}
