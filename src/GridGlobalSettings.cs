using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene objects and settings every grid shares: the bar texts, the word list, the selection
/// colours, the found-word text, the line textures and the sounds.
/// </summary>
public class GridGlobalSettings : MonoBehaviour
{
	public static GridGlobalSettings current;

	public Text textCurrentWord;
	public Text textTimer;
	public Text textWordsLeft;
	public WordList wordList;
	public Color[] colors;

	[Header("Word Found Text")]
	public TextMeshPro animatedTextPrefab;
	public TextMesh animatedTextTMPrefab;
	public float wordFoundSizeMultiplier = 1.5f;
	public float animWordFoundDelta = 0.5f;

	[Header("Lines")]
	public Texture2D lineTexture;
	public Texture2D lineEndCapTexture;

	[Header("Sounds")]
	public AudioClip soundCellSelected;
	public AudioClip soundCellUnselected;
	/// <summary>
	/// Rising clips for found words: the first for the first words, the last for the last one.
	/// </summary>
	public AudioClip[] soundsWordFound;
	public AudioClip soundVictory;

	private AudioSource _audioSource;

	private void Awake()
	{
		current = this;
		_audioSource = gameObject.AddComponent<AudioSource>();
		MultiLineSelection.Setup(lineTexture, lineEndCapTexture);
	}

	public void PlaySoundCellSelected(AudioSource source)
	{
		Play(source, soundCellSelected);
	}

	public void PlaySoundCellUnselected(AudioSource source)
	{
		Play(source, soundCellUnselected);
	}

	/// <param name="progress">Share of the words found, 0 to 1.</param>
	public void PlaySoundWordFound(float progress)
	{
		Play(_audioSource, soundsWordFound[Mathf.RoundToInt(progress * (soundsWordFound.Length - 1))]);
	}

	public void PlaySoundVictory()
	{
		Play(_audioSource, soundVictory);
	}

	private static void Play(AudioSource source, AudioClip clip)
	{
		if (DataManager.current.soundsEnabled)
		{
			source.PlayOneShot(clip);
		}
	}
}
