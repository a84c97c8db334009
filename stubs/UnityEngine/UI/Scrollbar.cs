// Stand-in for UnityEngine.UI.Scrollbar: a value kept in 0..1 that raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float m_Value;
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float value { get => m_Value; set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; onValueChanged.Invoke(v); } }
	}
}
