/*
 * Carries no data; DolphinController answers the event by playing its splash.
 */
using System;


namespace Assets.Scripts.Rendering
{
    public class DolphinSubmergedEventArgs : EventArgs
	{
    }
}
