// Stand-in for UnityEngine.UI.Dropdown: a list of options and the chosen index; value raises onValueChanged when it
// changes and the caption shows the chosen option's text.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }
		public class OptionData
		{
			public string text;
			public OptionData(string text) { this.text = text; }
		}
		int m_Value;
		Text m_CaptionText;
		public Text captionText
		{
			// Unlike Unity, whose captionText getter just returns the assigned Text, this getter
			// can create a child Text named Label when none is set.
			get { if (!m_CaptionText && gameObject.m_placeholder) { m_CaptionText = new GameObject("Label", typeof(Text)).GetComponent<Text>(); m_CaptionText.transform.SetParent(transform, false); } return m_CaptionText; }
			set => m_CaptionText = value;
		}
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public int value { get => m_Value; set { if (!Set(value)) return; onValueChanged.Invoke(m_Value); } }
		public void SetValueWithoutNotify(int input) { Set(input); }

		public void AddOptions(List<string> newOptions)
		{
			foreach (string o in newOptions) options.Add(new OptionData(o));
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (captionText) captionText.text = m_Value < options.Count ? options[m_Value].text : "";
		}

		bool Set(int input)
		{
			int v = Mathf.Clamp(input, 0, Math.Max(0, options.Count - 1)), old = m_Value;
			m_Value = v;
			RefreshShownValue();
			return v != old;
		}
	}
}
