// Stand-in for Unity's uGUI (UnityEngine.UI widgets, UnityEngine.Events, CanvasGroup,
// RectTransformUtility): widgets keep the values and raise the events the scripts use; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }
		public void Invoke()
		{
			foreach (UnityAction call in m_Calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in m_Calls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}

	public sealed class RectTransformUtility
	{
		// Plain: the point taken into the rectangle's local space, whatever the camera.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			// Always true here; Unity returns false when the screen point's ray cannot meet the
			// rectangle's plane.
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : MonoBehaviour
	{
		public Vector2 referenceResolution = new Vector2(800f, 600f);
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		// The fade is the canvas renderer's, which draws nothing here; color keeps its value as in Unity.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		float m_FillAmount = 1f;
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = value; } }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		bool m_IsOn;

		public bool isOn
		{
			get { return m_IsOn; }
			set
			{
				// Only the field changes: this stub has no onValueChanged, which Unity raises when
				// isOn changes.
				m_IsOn = value;
			}
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		float m_MinValue;
		float m_MaxValue = 1f;
		float m_Value;
		public SliderEvent onValueChanged = new SliderEvent();

		public float minValue { set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == v) return;
			m_Value = v;
			onValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable
	{
		public float value
		{
			// The value is dropped and cannot be read back; Unity's Scrollbar stores it and raises
			// onValueChanged.
			set
			{
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;
			public OptionData() { }
			public OptionData(string text) { this.text = text; }
		}

		List<OptionData> m_Options = new List<OptionData>();
		int m_Value;

		public List<OptionData> options { get { return m_Options; } }

		// As in Unity: with no options, or the same value, nothing changes.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string s in options) m_Options.Add(new OptionData(s));
		}
		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
		}
	}

	public class InputField : Selectable
	{
		string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? "";
				// Stores the text only; Unity's InputField also raises onValueChanged.
				m_Text = v;
			}
		}
	}
}
