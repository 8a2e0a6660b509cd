/*
 * Drives an info panel built from three labels over two background sprites. Show fills the text
 * and fades the panel in, and Close fades it out after a delay. isOpend keeps repeated Show calls
 * from restarting the fade-in and makes Close do nothing while closed. UILabel, UISprite and
 * TweenAlpha come from NGUI.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class TopInfoWindowManager : MonoBehaviour {
		
		public UILabel labelDesc;
		public UILabel labelName;
		public UILabel labelAdd1;
		public UISprite bg1;
		public UISprite bg2;
		bool isOpend;

		/// <summary>
		/// All five widgets start transparent, so the first Show fades them up from zero.
		/// </summary>
		public void Awake () {
			labelDesc.alpha = 0.0f;
			labelName.alpha = 0.0f;
			labelAdd1.alpha = 0.0f;
			bg1.alpha = 0.0f;
			bg2.alpha = 0.0f;
		}
	
		public void Show(string name, string msg) {
			this.labelDesc.text = msg;
			this.labelName.text = name;
			// This overload clears labelAdd1 and does not fade it in.
			this.labelAdd1.text = string.Empty;
			if (!this.isOpend) {
				TweenAlpha.Begin(this.labelDesc.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.labelName.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.bg1.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.bg2.gameObject, 0.1f, 1f).delay = 0f;
			}
			
			this.isOpend = true;
		}
		
		public void Show(SkillInfo skill) {
			this.labelDesc.text = skill.mForm.desc;
			this.labelName.text = skill.mForm.name;
			// The verbatim @"\n" is a backslash then n; the next line turns each such pair,
			// including any inside the descriptions, into a real line break between the two
			// additive texts.
			string additiveDescView = GameData.Instance.mAdditives.GetAdditiveDesc(skill.mForm.add1, skill.add1_value, skill.add1_turn, skill.add1_rate) + @"\n"+ GameData.Instance.mAdditives.GetAdditiveDesc(skill.mForm.add2, skill.add2_value, skill.add2_turn, skill.add2_rate);
			this.labelAdd1.text = additiveDescView.Replace(@"\n","\n");
			if (!this.isOpend) {
				TweenAlpha.Begin(this.labelDesc.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.labelName.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.labelAdd1.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.bg1.gameObject, 0.1f, 1f).delay = 0f;
				TweenAlpha.Begin(this.bg2.gameObject, 0.1f, 1f).delay = 0f;
			}
			
			this.isOpend = true;
		}
		
		public void Close() {
			if (!this.isOpend) {
				return;
			}
			
			this.isOpend = false;
			// Alphas are forced to 1 first, so the fade-out starts from full even if a fade-in is
			// still running. The widgets then fade to 0 over 0.2 seconds after a 1-second delay.
			this.labelDesc.alpha = 1f;
			this.labelName.alpha = 1f;
			this.labelAdd1.alpha = 1f;
			this.bg1.alpha = 1f;
			this.bg2.alpha = 1f;
			TweenAlpha.Begin(this.labelDesc.gameObject, 0.2f, 0f).delay = 1f;
			TweenAlpha.Begin(this.labelName.gameObject, 0.2f, 0f).delay = 1f;
			TweenAlpha.Begin(this.labelAdd1.gameObject, 0.2f, 0f).delay = 1f;
			TweenAlpha.Begin(this.bg1.gameObject, 0.2f, 0f).delay = 1f;
			TweenAlpha.Begin(this.bg2.gameObject, 0.2f, 0f).delay = 1f;
		}
	}
}
