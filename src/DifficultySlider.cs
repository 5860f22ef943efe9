/*
 * Draws one dot and one number label per level beside a Slider and reads the slider as a
 * whole-number difficulty. Setting levelsDisplayed calls SetIndex on both pools, takes one dot and
 * one label per level, respaces both layout groups across this object's width, and sets the
 * slider's maximum. Awake must run before that setter, since it finds the slider.
 */
using UnityEngine;
using UnityEngine.UI;
using PelnoNor.Utils;

/// <summary>
/// Difficulty slider.
/// </summary>
public class DifficultySlider : MonoBehaviour
{
    public HorizontalLayoutGroup dotsContainer;
    public HorizontalLayoutGroup numbersContainer;

    public IndexedObjectPool imageDotPool;
    public IndexedObjectPool textNumberPool;

    private int _levelsDisplayed;
    public int levelsDisplayed { //Levels cannot be lower than 2
        get
        {
            return _levelsDisplayed;
        }
        set
        {
            _levelsDisplayed = value;

            imageDotPool.SetIndex(0, true);
            textNumberPool.SetIndex(0, true);
            for (int i = 0; i < _levelsDisplayed; i++) 
            {
                GameObject imageInstance = imageDotPool.GetPooledObject();
                GameObject textInstance = textNumberPool.GetPooledObject();
                // Labels count from 1, so slider value 0 sits under label "1".
                textInstance.GetComponent<Text>().text = string.Empty + (i + 1);
                imageInstance.SetActive(true);
                textInstance.SetActive(true);
            }

            UpdateGroupsSpacing();
            // Values run from 0 to levels minus one, one step per dot.
            _slider.maxValue = _levelsDisplayed - 1;
        }
    }

    public int difficulty
    {
        get
        {
            // Rounds to the nearest whole level: 2.6 reads as 3.
            return Mathf.RoundToInt(_slider.value);
        }
        set
        {
            _slider.value = value;
        }
    }

    private Slider _slider;
    void Awake()
    {
        _slider = GetComponent<Slider>();
    }

    void UpdateGroupsSpacing()
    {
        float totalDotsParentWidth = ((RectTransform)transform).rect.width;
        float imageWidth = imageDotPool.prefab.GetComponent<LayoutElement>().preferredWidth;
        // The free width is split over levels minus one gaps, so at least two levels are needed:
        // width 300, dot 20 and 4 levels give (300 - 80) / 3 ≈ 73.3.
        float spacing = (totalDotsParentWidth - imageWidth * _levelsDisplayed) / (_levelsDisplayed - 1);
        dotsContainer.spacing = spacing;
        numbersContainer.spacing = spacing;
    }
}
