using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

public partial class TouchManager : MonoBehaviour {
	[Serializable]
	internal sealed partial class gr: Boo.Lang.GenericGenerator<object>
	{
		[Serializable]
		internal sealed partial class gs: GenericGeneratorEnumerator<object>, IEnumerator
		{
			/// <summary>
			/// Resumes each frame until alertResult is filled; state 1 means finished, state 2
			/// means still waiting.
			/// </summary>
			public override bool MoveNext()
			{
				switch (this._state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					// Cleared before showing so a choice left over from an earlier alert cannot
					// end this one at once.
					alertResult = string.Empty;
					this.afs.alertCamera.enabled = true;
					afs.isAlerting = true;

					this.afs.alertManager.init();
					this.afs.alertManager.titleText.text = this.afl;
					this.afs.alertManager.bodyText0.text = this.afm;
					this.afs.alertManager.bodyText1.text = this.afn;

					this.afs.alertManager.button0go.SetActive(this.afo);
					this.afs.alertManager.button0.buttonName = this.afq;
					this.afs.alertManager.button0txt.text = this.afq;
					this.afs.alertManager.button0_border.enabled=afo;

					this.afs.alertManager.button1go.SetActive(this.afp);
					this.afs.alertManager.button1_border.enabled=afp;


					this.afs.alertManager.button2.buttonName = this.afr;
					this.afs.alertManager.button2txt.text = this.afr;
					// The third button is always shown, so every alert has at least one way to
					// close.
					afs.alertManager.button2_border.enabled=true;
					break;
				}

				bool a;
				// An empty result means no button has been chosen yet, so the coroutine yields and
				// checks again next frame.
				if (alertResult.Length == 0)
				{
					a = YieldDefault(2);
					return a;
				}
				// The alert is hidden only once a result exists; the enumerator then reports done.
				this.afs.hideWarning();
				YieldDefault(1);
				a = false;
				return a;
			}
		}
	}
}
