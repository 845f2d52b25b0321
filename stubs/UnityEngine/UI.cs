// Stand-in for Unity's UI (UnityEngine.UI), not Unity itself: only the members the scripts call.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
	public class Slider : Behaviour
	{
		public class SliderEvent
		{
			internal Action<float> calls = delegate { };
			public void AddListener(Action<float> call) { calls += call; }
		}

		public SliderEvent onValueChanged = new SliderEvent();
		float current;

		/// <summary>A change fires onValueChanged.</summary>
		public float value
		{
			get { return current; }
			set
			{
				if (value == current)
					return;
				current = value;
				onValueChanged.calls(value);
			}
		}
	}

	public class Text : Behaviour
	{
		public string text;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
