/*
 * In-game pause menu. Escape toggles the overlay, and the click handlers resume, load the MainMenu
 * scene or quit. Setting IsResumable to false locks the menu once it is visible, because
 * SetOverlayVisibility then ignores every call. The special message is set through SetSpecial and
 * is not hidden or shown by the visibility toggle.
 */
using Assets.Scripts.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.ExtensionMethods;

namespace Assets.Scripts.Rendering
{
    public class GameMenuManager : FixedComponentBase
    {
        public Image Overlay { get; private set; }

        public Text Heading { get; private set; }

        public Text Resume { get; private set; }

        public Text MainMenu { get; private set; }

        public Text Quit { get; private set; }

        public Text Special { get; private set; }
        
        public bool IsVisible { get; private set; }

        public bool IsResumable { get; set; }

        public void ResumeClick()
        {
            this.SetOverlayVisibility(false);
        }

        public void MainMenuClick()
        {
            SceneManager.LoadScene("MainMenu");
        }

        public void QuitClick()
        {
            Application.Quit();
        }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            // Reset to true whenever the component starts, so a lock left over from a death does
            // not carry into a newly loaded scene.
            this.IsResumable = true;
            this.Overlay = this.GetChildComponent<Image>("Overlay");
            this.Resume = this.GetGameObjectComponent<Text>("Resume");
            this.Quit = this.GetGameObjectComponent<Text>("Quit");
            this.MainMenu = this.GetGameObjectComponent<Text>("MainMenu");
            this.Heading = this.GetGameObjectComponent<Text>("Heading");
            this.Special = this.GetGameObjectComponent<Text>("SpecialMessage");
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Hides the menu on the first fixed step, after InjectDependencies has found the
            // elements in Start.
            this.SetOverlayVisibility(false);
        }

        protected override void ProccessInput()
        {
            base.ProccessInput();

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                this.SetOverlayVisibility(!this.IsVisible);
            }
        }

        public void SetOverlayVisibility(bool visible)
        {
            // While the menu is shown and not resumable, every call returns here, including hide
            // requests from Escape or Resume. Showing still works while hidden, so a caller can
            // show the menu and then lock it.
            if (this.IsVisible && !this.IsResumable)
            {
                return;
            }

            this.Overlay.enabled = visible;
            this.Resume.enabled = visible;
            this.Quit.enabled = visible;
            this.MainMenu.enabled = visible;
            this.Heading.enabled = visible;
            // Only the overlay, heading and the three button texts are toggled; Special keeps
            // whatever text SetSpecial gave it.
            this.IsVisible = visible;
        }

        public void SetSpecial(string text)
        {
            this.Special.text = text;
        }
    }
}
