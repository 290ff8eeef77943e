// Replacement for the HOTween tween library, not its code: HOTween.To with the parameters the game sets,
// written from its calls. Tweens of a Vector3 property or field advance each frame in a "HOTween" object's Update.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween {

	public enum EaseType { EaseOutQuad, EaseInOutQuad }

	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public class TweenParms {

		internal string property;
		internal Vector3 value;
		internal bool relative, unscaled;
		internal EaseType easeType;
		internal float delay;
		internal System.Action onComplete;

		public TweenParms Prop(string propertyName, Vector3 endValue, bool isRelative) {
			property = propertyName;
			value = endValue;
			relative = isRelative;
			return this;
		}

		public TweenParms Ease(EaseType easeType) {
			this.easeType = easeType;
			return this;
		}

		public TweenParms Delay(float delay) {
			this.delay = delay;
			return this;
		}

		public TweenParms UpdateType(UpdateType updateType) {
			unscaled = updateType == Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate;
			return this;
		}

		public TweenParms OnComplete(System.Action onComplete) {
			this.onComplete = onComplete;
			return this;
		}
	}

	public static class HOTween {

		static Tweens tweens;

		/// <summary>
		/// Returns nothing here, whereas HOTween's To returns the Tweener it creates.
		/// </summary>
		public static void To(object target, float duration, TweenParms parms) {
			if (!tweens) {
				tweens = new GameObject("HOTween").AddComponent<Tweens>();
			}
			tweens.running.Add(new Tween { target = target, duration = duration, parms = parms });
		}
	}

	class Tweens : MonoBehaviour {

		internal List<Tween> running = new List<Tween>();

		void Update() {
			foreach (Tween tween in running.ToArray()) {
				if (tween.Advance()) {
					running.Remove(tween);
					if (tween.parms.onComplete != null) {
						tween.parms.onComplete();
					}
				}
			}
		}
	}

	class Tween {

		internal object target;
		internal float duration;
		internal TweenParms parms;
		float elapsed;
		PropertyInfo property;
		FieldInfo field;
		Vector3 from, to;

		// Moves the value one frame on; true at the end.
		internal bool Advance() {
			elapsed += parms.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			float t = elapsed - parms.delay;
			if (t < 0) {
				return false;
			}
			if (property == null && field == null) {
				property = target.GetType().GetProperty(parms.property);
				field = target.GetType().GetField(parms.property);
				from = (Vector3)(property != null ? property.GetValue(target) : field.GetValue(target));
				to = parms.relative ? from + parms.value : parms.value;
			}
			t = System.Math.Min(1, t / duration);
			float eased = parms.easeType == EaseType.EaseOutQuad ? t * (2 - t) : t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
			Vector3 value = from + (to - from) * eased;
			if (property != null) {
				property.SetValue(target, value);
			} else {
				field.SetValue(target, value);
			}
			return t >= 1;
		}
	}
}
