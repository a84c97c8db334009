// Stand-in for UnityEngine.UI.InputField: text cut to characterLimit raises onValueChanged when it changes;
// it is focused from ActivateInputField until another object is selected.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string m_Text = "";
		int m_CharacterLimit;
		bool m_Active;
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Math.Max(0, value); m_Text = Limit(m_Text); } }
		public string text { get => m_Text; set { string v = Limit(value); if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); } }
		public bool isFocused => m_Active && EventSystem.current.currentSelectedGameObject == gameObject;
		public void SetTextWithoutNotify(string input) { m_Text = Limit(input); }
		public void ActivateInputField() { Select(); m_Active = true; }
		string Limit(string s) => s == null ? "" : m_CharacterLimit > 0 && s.Length > m_CharacterLimit ? s.Substring(0, m_CharacterLimit) : s;
	}
}
