/*
 * Holds an ordered list of sonar abilities, with one selected by index. Setting ActiveAbilityIndex
 * wraps it modulo the list length and raises ActiveAbilityChanged with the selected ability's type
 * on every set, even when the value is unchanged. SonarAbility values are plain structs built by
 * the three factory methods.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Common
{
    public class ActiveSonarAbilityChengedEventArgs : EventArgs
    {
        public SonarAbilityType AbilityType { get; set; }
    }

    public class SonarAbilityCollection
    {
        public event EventHandler<ActiveSonarAbilityChengedEventArgs> ActiveAbilityChanged;
        private int activeAbilityIndex;

        public SonarAbilityCollection()
        {
            this.AllAbilities = new List<SonarAbility>();
        }

        public List<SonarAbility> AllAbilities { get; set; }
        public SonarAbility ActiveAbility
        {
            get
            {
                // With no abilities, a placeholder of type Unknown is returned instead of indexing
                // the empty list.
                if (AllAbilities.Count == 0)
                {
                    return new SonarAbility()
                    {
                        Type = SonarAbilityType.Unknown,
                        Name = "Empty"
                    };
                }

                return this.AllAbilities[this.ActiveAbilityIndex];
            }
        }
        public int ActiveAbilityIndex
        {
            get
            {
                return this.activeAbilityIndex;
            }
            set
            {
                // Requires at least one ability, since the modulo divides by the count. Example
                // with three abilities: index 2 followed by ++ assigns 3, which is stored as 0.
                this.activeAbilityIndex = value % this.AllAbilities.Count;
                this.OnActiveAbilityChanged();
            }
        }

        private void OnActiveAbilityChanged()
        {
            if (this.ActiveAbilityChanged != null)
            {
                this.ActiveAbilityChanged(this, new ActiveSonarAbilityChengedEventArgs() { AbilityType = this.ActiveAbility.Type });
            }
        }
    }

    /// <summary>
    /// A value type, so copies returned by ActiveAbility or the list indexer do not change the
    /// stored entries.
    /// </summary>
    public struct SonarAbility
    {
        public string Name { get; set; }
        public SonarAbilityType Type { get; set; }

        public static SonarAbility CreateVisionSkill()
        {
            return new SonarAbility()
            {
                Name = "Ultrasound vision",
                Type = SonarAbilityType.Vision
            };
        }

        public static SonarAbility CreateActivateSkill()
        {
            return new SonarAbility()
            {
                Name = "Ultrasound manipulation",
                Type = SonarAbilityType.Activate
            };
        }

        public static SonarAbility CreateShockWaveSkill()
        {
            return new SonarAbility()
            {
                Name = "Shock pulse",
                Type = SonarAbilityType.ShockWave
            };
        }
    }
}
