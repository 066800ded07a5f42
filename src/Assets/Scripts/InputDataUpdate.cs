/*
 * One snapshot of player input, filled by DolphinController.ProccessInput and applied once, after
 * which IsProccessed is set.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class InputDataUpdate
	{
		public bool IsProccessed {
			get;
			set;		
		}
	
		public Quaternion DeltaRotation {
			get;
			set;
		}

		public bool RotationKeyPressed {
			get;
			set;
		}

		public bool TailTrustKeyPressed {
			get;
			set;
		}

		public bool AbilitySwitchKeyPressed {
			get;
			set;
		}
	}
}
