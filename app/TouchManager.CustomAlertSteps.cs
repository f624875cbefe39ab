/*
 * Runs an alert as a step-by-step enumerator. The first step clears alertResult, turns on the
 * alert camera, marks the owner as alerting, and fills the alert panel's title, body lines and
 * buttons. Every later step checks alertResult: while it is empty the enumerator yields and waits
 * in state 2. Once it is non-empty, the warning is hidden and the sequence ends.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;

public partial class TouchManager : MonoBehaviour {
	internal sealed partial class CustomAlertGenerator: Boo.Lang.GenericGenerator<object>
	{
		internal sealed partial class CustomAlertEnumerator: GenericGeneratorEnumerator<object>, IEnumerator
		{
			public override bool MoveNext()
			{
				switch (this._state)
				{
				// State 1 means finished, so any further call returns false at once.
				case 1:
					return false;
				case 2:
					break;
				default:
					alertResult = string.Empty;
					this.owner.alertCamera.enabled = true;
					owner.isAlerting = true;

					this.owner.alertManager.init();
					this.owner.alertManager.titleText.text = this.title;
					this.owner.alertManager.bodyText0.text = this.body0;
					this.owner.alertManager.bodyText1.text = this.body1;

					this.owner.alertManager.button0go.SetActive(this.dobutton0);
					this.owner.alertManager.button0.buttonName = this.button1text;
					this.owner.alertManager.button0txt.text = this.button1text;
					this.owner.alertManager.button0_border.enabled=dobutton0;

					this.owner.alertManager.button1go.SetActive(this.dobutton1);
					this.owner.alertManager.button1_border.enabled=dobutton1;


					this.owner.alertManager.button2.buttonName = this.button2text;
					this.owner.alertManager.button2txt.text = this.button2text;
					owner.alertManager.button2_border.enabled=true;
					break;
				}

				if (alertResult.Length == 0)
				{
					return YieldDefault(2);
				}
				this.owner.hideWarning();
				YieldDefault(1);
				return false;
			}
		}
	}
}
