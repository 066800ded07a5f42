/*
 * Final swim-through challenge. After the inherited success handling, it shows a win text on the
 * game menu found on "GameMenu", shows the overlay and marks the menu not resumable.
 */
using Assets.Scripts.Rendering;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Challenges
{
    public class LastChallenge : SwimTroughChallenge
    {
        public GameMenuManager MenuManager { get; private set; }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            this.MenuManager = this.GetGameObjectComponent<GameMenuManager>("GameMenu");
        }

        protected override void OnSuccessfulyDone()
        {
            base.OnSuccessfulyDone();

            this.MenuManager.SetSpecial("You won this level!");
            this.MenuManager.SetOverlayVisibility(true);
            this.MenuManager.IsResumable = false;
        }
    }
}
