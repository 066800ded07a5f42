/*
 * Tracks the dolphin's health and air as ActorStatistics that both start at 100, and mirrors them
 * onto the HUD bars. While the dolphin is underwater, each fixed step drains air, and it drains
 * health once air reaches its minimum. Above water, air is refilled. Each health loss shows a
 * drowning or damage indicator. At minimum health it shows a locked game menu with a death
 * message. It needs a HudManager on "MainCanvas" and a GameMenuManager on "GameMenu".
 */
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Rendering;
using Assets.Scripts.Scripts;

namespace Assets.Scripts.Statistics
{
    public class DolphinStatisticsManager : FixedComponentBase
    {
        public DolphinController Controller { get; private set; }

        public HudManager HudManager { get; private set; }

        public GameMenuManager GameMenuManager { get; private set; }

        public ActorStatistic Health { get; private set; }

        public ActorStatistic Air { get; private set; }

        protected override void InjectDependencies()
        {
            this.Controller = GetComponent<DolphinController>();
            this.HudManager = this.GetGameObjectComponent<HudManager>("MainCanvas");
            this.GameMenuManager = this.GetGameObjectComponent<GameMenuManager>("GameMenu");

            this.Health = new ActorStatistic { Value = 100f };
            this.Air = new ActorStatistic { Value = 100f };
        }

        protected override void OnInit()
        {
            // Handlers are attached here rather than in InjectDependencies, which created the
            // statistics earlier in Start.
            this.Health.Decreased += this.Health_Decreased;
            this.Air.Changed += this.Air_Changed;
            this.Health.Changed += this.Health_Changed;
        }

        private void Health_Changed(object sender, ActorStatisticEventArgs e)
        {
            this.HudManager.SetHealthLevel(this.Health.Fraction);
        }

        private void Air_Changed(object sender, ActorStatisticEventArgs e)
        {
            this.HudManager.SetAirLevel(this.Air.Fraction);
        }

        private void Health_Decreased(object sender, ActorStatisticEventArgs e)
        {
            this.HudManager.SetHealthLevel(this.Health.Fraction);

            // When air is exhausted, the health loss counts as drowning; otherwise it counts as
            // damage.
            if (this.Air.IsMinimal)
            {
                this.HudManager.IndicateDrowning(1f);
            }
            else
            {
                this.HudManager.IndicateDamage(1f);
            }

            //Game Over display
            if (this.Health.IsMinimal)
            {
                this.GameMenuManager.SetSpecial("Sorry, You died!");
                // The menu is shown while IsResumable is still true, so this call succeeds. The
                // next line then locks it open.
                this.GameMenuManager.SetOverlayVisibility(true);
                this.GameMenuManager.IsResumable = false;           // player can't go back, he's dead!
            }
        }

        protected override void OnUpdate()
        {
            if (this.Controller.IsUnderwater)
            {
                // Removes 0.05 air per fixed step while submerged, so a full 100 lasts 2000 steps
                // before reaching zero.
                this.Air.Decrease(0.05f);

                if (this.Air.IsMinimal)
                {
                    this.Health.Decrease(0.2f);
                    // Called every step while drowning, so the drowning indicator keeps restarting
                    // with a count of 10.
                    this.HudManager.IndicateDrowning(10f);
                }
            }
            else
            {
                this.Air.Replenish();
            }
        }
    }
}
