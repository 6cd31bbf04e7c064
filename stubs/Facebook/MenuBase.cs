// Stand-in for the Facebook SDK examples' MenuBase: a menu whose GUI runs once a frame, with buttons pressed and fields typed by the host or tests.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		static readonly List<string> pressed = new List<string>();
		static readonly Dictionary<string, string> typed = new Dictionary<string, string>();

		/// <summary>The last result passed to HandleResult, as raw text.</summary>
		public string LastResponse { get; private set; }

		/// <summary>Makes Button(label) return true once, in the next GUI pass.</summary>
		public static void Press(string label)
		{
			pressed.Add(label.Trim());
		}

		/// <summary>Puts text into the field shown as LabelAndTextField(label, ...) in the next GUI pass.</summary>
		public static void Type(string label, string text)
		{
			typed[label.Trim()] = text;
		}

		protected abstract void GetGui();

		protected void Update()
		{
			GetGui();
		}

		protected bool Button(string label)
		{
			return pressed.Remove(label.Trim());
		}

		protected void LabelAndTextField(string label, ref string text)
		{
			string value;
			if (typed.TryGetValue(label.Trim(), out value))
			{
				text = value;
				typed.Remove(label.Trim());
			}
		}

		protected void HandleResult(IResult result)
		{
			if (result == null)
				LastResponse = "Null Response";
			else if (!string.IsNullOrEmpty(result.Error))
				LastResponse = "Error Response: " + result.Error;
			else if (result.Cancelled)
				LastResponse = "Cancelled Response: " + result.RawResult;
			else
				LastResponse = "Success Response: " + result.RawResult;
			Debug.Log(LastResponse);
		}
	}
}
