/*
 * Drives the HUD: health and air fill bars, the sonar ability icon, fading drowning and damage
 * indicators, a list of short messages, and a timed important message. Other components call the
 * Indicate, Set and message methods. OnUpdate runs each fixed step and advances three Countdown
 * timers. It sets each indicator's alpha from its timer's ElapsedFraction. When the
 * important-message timer raises Elapsed, that message is cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Common;
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Rendering
{
    public class HudManager : FixedComponentBase
    {
        private readonly Countdown damageTimer = new Countdown();
        private readonly Countdown drowningTimer = new Countdown();
        private readonly Countdown mainMessageDisplayTimer = new Countdown();
        /// <summary>
        /// Keyed by the Guid that AddMessage returns, so a caller can remove exactly the message it
        /// added.
        /// </summary>
        private readonly IDictionary<Guid, HudMessage> messages = new Dictionary<Guid, HudMessage>();

        /// <summary>
        /// SetSonarAbility indexes this map directly. Every SonarAbilityType needs an entry here,
        /// or that call throws KeyNotFoundException. All four current values are added below.
        /// </summary>
        private readonly IDictionary<SonarAbilityType, Sprite> sonarAbilitySprites = new Dictionary<SonarAbilityType, Sprite>(); 

        public Image SonarAbility { get; private set; }

        public Image HealthFull { get; private set; }

        public Image HealthEmpty { get; private set; }


        public Image AirFull { get; private set; }

        public Image AirEmpty { get; private set; }


        public Image DrowningImage { get; private set; }

        public Image DamageImage { get; private set; }

        public Text MainMessageBox { get; private set; }

        public Text ImportantMessageBox { get; set; }

        protected override void InjectDependencies()
        {
            // Resources.Load returns null when no sprite with that name exists, and the icon would
            // then be set to no sprite.
            this.sonarAbilitySprites.Add(SonarAbilityType.Unknown, Resources.Load<Sprite>("SonarUnknown"));
            this.sonarAbilitySprites.Add(SonarAbilityType.Vision, Resources.Load<Sprite>("SonarVision"));
            this.sonarAbilitySprites.Add(SonarAbilityType.ShockWave, Resources.Load<Sprite>("SonarShock"));
            this.sonarAbilitySprites.Add(SonarAbilityType.Activate, Resources.Load<Sprite>("SonarActivate"));

            this.SonarAbility = this.GetChildComponent<Image>("SonarAbility");
            this.DrowningImage = this.GetChildComponent<Image>("DrowningIndicator");
            this.DamageImage = this.GetChildComponent<Image>("DamageIndicator");
            this.MainMessageBox = this.GetChildComponent<Text>("MainMessageBox");
            this.ImportantMessageBox = this.GetChildComponent<Text>("ImportantMessageBox");
            this.HealthFull = this.GetChildComponent<Image>("HealthFull");
            this.HealthEmpty = this.GetChildComponent<Image>("HealthEmpty");
            this.AirFull = this.GetChildComponent<Image>("AirFull");
            this.AirEmpty = this.GetChildComponent<Image>("AirEmpty");
        }

        protected override void OnInit()
        {
            // Subscribed in OnInit, which runs after Start, so the message boxes have already been
            // looked up.
            this.mainMessageDisplayTimer.Elapsed += this.MainMessageDisplayTimer_Elapsed;

            // Both indicators start fully transparent, so they show nothing until a timer is
            // started.
            this.DrowningImage.color = new Color(1f, 1f, 1f, 0f);
            this.DamageImage.color = new Color(1f, 1f, 1f, 0f);
        }

        private void MainMessageDisplayTimer_Elapsed(object sender, EventArgs e)
        {
            this.ImportantMessageBox.text = string.Empty;
        }

        protected override void OnUpdate()
        {
            if (!this.drowningTimer.IsElapsed)
            {
                // While the timer runs, the alpha follows its ElapsedFraction. Each fixed step
                // advances the drowning timer by 10 and the damage timer by 1.
                this.DrowningImage.color = new Color(1f, 1f, 1f, this.drowningTimer.ElapsedFraction);
                this.drowningTimer.CountDown(10f);
            }

            if (!this.damageTimer.IsElapsed)
            {
                this.DamageImage.color = new Color(1f, 1f, 1f, this.damageTimer.ElapsedFraction);
                this.damageTimer.CountDown(1f);
            }

            if (!this.mainMessageDisplayTimer.IsElapsed)
            {
                // Advanced by 1 per fixed step. ShowImportantMessage sets a count of 3, after
                // which Elapsed clears the text.
                this.mainMessageDisplayTimer.CountDown(1f);
            }
        }

        public void IndicateDrowning(float severity)
        {
            // The severity becomes the timer's count, so larger values keep the indicator visible
            // for longer.
            this.drowningTimer.SetCount(severity);
        }

        public void IndicateDamage(float severity)
        {
            this.damageTimer.SetCount(severity);
        }

        public Guid AddMessage(string text)
        {
            Guid id = Guid.NewGuid();
            this.messages.Add(id, new HudMessage { Id = id, Text = text });
            this.RefreshMessages();

            return id;
        }

        public void ShowImportantMessage(string text)
        {
            // Wrapped in rich-text bold tags. Calling again replaces the text and restarts the
            // count at 3.
            this.ImportantMessageBox.text = string.Format("<b>{0}</b>", text);
            this.mainMessageDisplayTimer.SetCount(3f);
        }

        public void RemoveMessage(Guid id)
        {
            // Removing an unknown id does nothing to the dictionary, but the box is still rebuilt.
            this.messages.Remove(id);
            this.RefreshMessages();
        }

        public void ClearMessages()
        {
            this.messages.Clear();
            this.RefreshMessages();
        }

        public void SetAirLevel(float ratio)
        {
            // Image.fillAmount is clamped to 0–1, so the ratio is expected in that range. For
            // example, 0.5 shows half the bar.
            this.AirFull.fillAmount = ratio;
        }

        public void SetHealthLevel(float ratio)
        {
            this.HealthFull.fillAmount = ratio;
        }

        public void SetSonarAbility(SonarAbilityType abilityType)
        {
            this.SonarAbility.sprite = this.sonarAbilitySprites[abilityType];
        }

        private void RefreshMessages()
        {
            // Joins the texts of at most three entries, one per line, taken after reversing the
            // dictionary's enumeration order. For example, five messages give three lines, and
            // none gives an empty box.
            MainMessageBox.text = string.Join("\n", messages.Values.Select(v => v.Text).Reverse().Take(3).ToArray());
        }
    }
}
