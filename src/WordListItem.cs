/*
 * A text label for one word that swaps its theme group between normal and found styling; Awake
 * applies the normal group, so an item starts out unfound.
 */
using PelnoNor.Themes;
using UnityEngine;
using UnityEngine.UI;

public class WordListItem : MonoBehaviour
{
	private Text _text;
	private ThemedElement _themedElement;

	public ThemedElement.TargetGroupProperty themeGroupNormal;
	public ThemedElement.TargetGroupProperty themeGroupFound;

	/// <summary>
	/// Mirrors the found flag from the last SetWord call.
	/// </summary>
	public bool found { get; private set; }

	private void Awake()
	{
		_text = GetComponent<Text>();
		_themedElement = GetComponent<ThemedElement>();
		_themedElement.SetTargetGroup(themeGroupNormal);
	}

	public void SetWord(string word, bool found)
	{
		this.found = found;
		_text.text = word;
		_themedElement.SetTargetGroup(found ? themeGroupFound : themeGroupNormal);
	}
}
