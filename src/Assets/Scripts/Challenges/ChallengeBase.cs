/*
 * Abstract base for level challenges: it finds the HUD manager on "MainCanvas" and the dolphin
 * controller on "Dolphin" by GameObject name. Setting IsActive to true pushes Instructions to the
 * HUD and raises Activated. Subclasses call OnSuccessfulyDone when their own goal is met; it shows
 * SuccessMesssage, clears HUD messages, marks the challenge done and raises SuccessfulyDone.
 * CreateHoopInstance gives subclasses their hoops, built from a resource prefab.
 */
using Assets.Scripts.Rendering;
using Assets.Scripts.Scripts;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.ExtensionMethods;
using System.Linq;

namespace Assets.Scripts.Challenges
{
    public abstract class ChallengeBase : FixedComponentBase
    {
        public event EventHandler Activated;
        public event EventHandler SuccessfulyDone;

        private bool isActive;
        /// <summary>
        /// Sort key ChellengeManager uses to run challenges in ascending order; -1 unless set.
        /// </summary>
        public int Order = -1;
        public List<String> Instructions = new List<string>();
        public String SuccessMesssage = String.Empty;

        public DolphinController DolphinController { get; set; }
        public HudManager HudManager { get; private set; }
        public bool IsActive { 
            get { return this.isActive; }
            // Setting true runs OnActivated on every assignment, even if already active; setting
            // false only stores the flag.
            set
            {
                this.isActive = value;

                if (value)
                {
                    this.OnActivated();
                }
            }
        }
        public bool IsSuccessfullyDone { get; private set; }

        protected override void InjectDependencies()
        {
            this.HudManager = this.GetGameObjectComponent<HudManager>("MainCanvas");
            this.DolphinController = this.GetGameObjectComponent<DolphinController>("Dolphin");
        }

        protected virtual void OnActivated()
        {
            // Iterates a reversed LINQ sequence, so the Instructions list itself keeps its order.
            foreach (var instruction in this.Instructions.Reverse<string>())
            {
                this.HudManager.AddMessage(instruction);
            }

            this.Activated.SafeRaise(this);
        }

        protected virtual void OnSuccessfulyDone()
        {
            this.HudManager.ShowImportantMessage(this.SuccessMesssage);
            this.HudManager.ClearMessages();
            // Set before the event is raised, so handlers, such as the manager moving on, already
            // see the challenge as done.
            this.IsSuccessfullyDone = true;

            this.SuccessfulyDone.SafeRaise(this);
        }

        protected HoopController CreateHoopInstance()
        {
            // Loads the prefab named "Hoop" from a Resources folder; each call instantiates a new,
            // separate hoop.
            var hoopPrefab = Resources.Load<GameObject>("Hoop");
            var hoopGameObject = Instantiate(hoopPrefab);
            var hoop = hoopGameObject.GetComponent<HoopController>();

            hoop.EnsureCreated();

            return hoop;
        }
    }
}
