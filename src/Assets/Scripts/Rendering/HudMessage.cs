/*
 * Pairs a HUD message's text with the Guid it is stored under.
 */
using System;

namespace Assets.Scripts.Rendering
{
    public class HudMessage
    {
        public Guid Id { get; set; }

        public string Text { get; set; }
    }
}
