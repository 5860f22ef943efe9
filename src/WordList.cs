/*
 * Shows the puzzle's words as pooled items spread round-robin across the lists columns, keyed by
 * word text so that UpdateWord can restyle a single word later. UpdateDisplayedWords resets the
 * pool and the map and lays out every word as unfound. It then re-applies the found ones, which
 * moves them to the end of their column.
 */
using System.Collections;
using System.Collections.Generic;
using PelnoNor.WordSearch;
using UnityEngine;
using UnityEngine.UI;
using PelnoNor.Utils;

public class WordList : MonoBehaviour
{
	private readonly Dictionary<string, WordListItem> _items = new Dictionary<string, WordListItem>();
	private IndexedObjectPool _itemPool;
	private ScrollRect _scrollRect;

	public RectTransform[] lists = new RectTransform[2];

	private void Awake()
	{
		_scrollRect = GetComponent<ScrollRect>();
		_itemPool = GetComponent<IndexedObjectPool>();
	}

	public void UpdateDisplayedWords(IList<Word> words)
	{
		_itemPool.SetIndex(0, true);
		_items.Clear();

		int listsNo = lists.Length;
		int listIndex = 0;
		foreach (Word wordItem in words)
		{
			var wordText = _itemPool.GetPooledObject().GetComponent<WordListItem>();
			string word = wordItem.ToString();

			wordText.transform.SetParent(lists[listIndex], false);
			wordText.transform.SetAsLastSibling();
			wordText.SetWord(word, false);
			wordText.gameObject.SetActive(true);

			// Words with the same text share a key, so the later item takes the entry.
			_items[word] = wordText;

			// With two lists, words go to columns 0, 1, 0, 1, and so on.
			listIndex = (listIndex == listsNo - 1) ? 0 : listIndex + 1;
		}

		foreach (Word wordItem in words)
		{
			if (wordItem.Found)
			{
				UpdateWord(wordItem);
			}
		}

		StartCoroutine(ScrollToStart());
	}

	private IEnumerator ScrollToStart()
	{
		// Waits one frame so the new items are laid out before the scroll jumps to the top-left.
		yield return null;
		_scrollRect.horizontalNormalizedPosition = 0;
		_scrollRect.verticalNormalizedPosition = 1;
	}

	public void UpdateWord(Word word)
	{
		string wordKey = word.ToString();
		// The dictionary indexer throws KeyNotFoundException for a word that is not displayed.
		WordListItem item = _items[wordKey];
		item.SetWord(wordKey, word.Found);

		if (word.Found)
		{
			item.transform.SetAsLastSibling();
		}
	}
}
