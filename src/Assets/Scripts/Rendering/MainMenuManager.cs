/*
 * Main menu screen. Its click handlers load the Level1 or Sandbox scene or quit the application.
 * InjectDependencies calls the base hook first, then looks up the overlay and the menu texts by
 * name. Scene names passed to LoadScene must match scenes included in the build.
 */
using Assets.Scripts.ExtensionMethods;
using Assets.Scripts.Scripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.Rendering
{
    public class MainMenuManager : FixedComponentBase
    {
        public Image Overlay { get; private set; }

        public Text Heading { get; private set; }

        public Text Level1 { get; private set; }

        public Text Sandbox { get; private set; }

        public Text Quit { get; private set; }

        public void Level1Click()
        {
            SceneManager.LoadScene("Level1");
        }

        public void SandboxClick()
        {
            SceneManager.LoadScene("Sandbox");
        }

        public void QuitClick()
        {
            // Application.Quit has no effect when running inside the Unity editor.
            Application.Quit();
        }

        protected override void InjectDependencies()
        {
            base.InjectDependencies();

            // The overlay is found among this object's children, while the texts are looked up by
            // game object name.
            this.Overlay = this.GetChildComponent<Image>("Overlay");
            this.Level1 = this.GetGameObjectComponent<Text>("Level1");
            this.Quit = this.GetGameObjectComponent<Text>("Quit");
            this.Sandbox = this.GetGameObjectComponent<Text>("Sandbox");
            this.Heading = this.GetGameObjectComponent<Text>("Heading");
        }
    }
}
