// Stand-in for HOTween's TweenParms: the named members a tween drives, its ease and callbacks.
using System.Collections.Generic;

namespace Holoville.HOTween
{
	public class TweenParms
	{
		internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType easeType = EaseType.EaseOutQuad;
		internal TweenCallbackWParms onComplete;
		internal TweenCallbackWParms onUpdate;

		public TweenParms Prop(string p_propName, object p_endVal)
		{
			props.Add(new KeyValuePair<string, object>(p_propName, p_endVal));
			return this;
		}

		public TweenParms NewProp(string p_propName, object p_endVal)
		{
			props.Clear();
			return Prop(p_propName, p_endVal);
		}

		public TweenParms Ease(EaseType p_easeType)
		{
			easeType = p_easeType;
			return this;
		}

		/// <summary>
		/// This stub takes only the callback, unlike HOTween, which also accepts extra parameters
		/// to hand to it.
		/// </summary>
		public TweenParms OnComplete(TweenCallbackWParms p_function)
		{
			onComplete = p_function;
			return this;
		}

		public TweenParms OnUpdate(TweenCallbackWParms p_function)
		{
			onUpdate = p_function;
			return this;
		}
	}
}
