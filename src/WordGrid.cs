/*
 * Lays out a word-search puzzle's letter cells in world space, scales them to fit the screen's
 * content area, and turns input-handler events into word selections. LoadPuzzle clones the puzzle
 * grid's structure, computes a cell scale and font size, fills the cells from an object pool and
 * redraws selections for words already found. ShowPuzzle then activates the cells and, right away
 * or after the subclass's AnimateNewGrid, enables colliders, input and the timer. Drag and click
 * handlers build _currentWord, redraw _currentSelection and ask the puzzle after each change
 * whether it matches a word. A match moves the selection into _selections, updates the counters,
 * animates the word and either ends the game or saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using PelnoNor;
using PelnoNor.Utils;
using PelnoNor.WordSearch;

using Gamelogic;
using Gamelogic.Grids;


public abstract class WordGrid<TPuzzle,TPoint> : WordGrid, IGridWorldConverter<LetterCell>
	where TPuzzle : WSPuzzle<TPoint>
	where TPoint : IGridPoint<TPoint>, IVectorPoint<TPoint>
{
	#region Scaling

	/// <summary>
	/// Caps a cell's width in dip; the height cap is this divided by the cell aspect ratio.
	/// </summary>
	[Header("Grid Scaling")]
	public int maxDipWidth = 100;
	/// <summary>
	/// Fraction trimmed from each side of the content area, so 0.05 removes 10% of the width in
	/// total.
	/// </summary>
	public Vector2 gridPaddingRatio;
	public float minFontSizeDip;
	public float minPaddingRatio;

	#endregion

	#region Configuration

	[Header("Configuration")]
	public WordSelectionType wordSelection;
	public float lineSizeRatio = 1f;
	public float lineAlpha = 0.6f;
	public float cellHighlightAlpha;
	public float animCellScale;
	public float animCellScaleDuration;
	public float tmLinesScale = 1f;
	public LetterCellTextTMPro tmProCellText;
	public LetterCellTextTM tmCellText;
	public Color letterColor = Color.black;
	/// <summary>
	/// Multiplied per component with the prefab dimensions to give the cell spacing the map helpers
	/// use.
	/// </summary>
	public Vector2 cellSizeFactor = new Vector2(1f, 1f);
	/// <summary>
	/// Path length limit for drag steps; clicks pass 99999 instead.
	/// </summary>
	public int maxPathfindingLength = 1;

	#endregion

	#region Fields

	protected AbstractUniformGrid<LetterCell,TPoint> cellGrid;
	/// <summary>
	/// Unscaled local positions of cells; the cell scale lives on this transform's localScale.
	/// </summary>
	protected IMap3D<TPoint> gridMap;
	IndexedObjectPool _cellPool;

	/// <summary>
	/// The selection being built, or null when no word is in progress.
	/// </summary>
	WordSelection _currentSelection;
	PuzzleMapHelper<TPoint> _mapHelper;
	Word _currentWord;
	float _fontSize;
	bool _useColliders;
	List<LetterCell> _cells;
	readonly List<WordSelection> _selections = new List<WordSelection>();
	/// <summary>
	/// Shuffled copy of the palette, consumed from its end and refilled once empty.
	/// </summary>
	List<Color> _remainingColors;
	/// <summary>
	/// Stays set across abandoned selections so a retry keeps its colour; cleared only when a word
	/// is found.
	/// </summary>
	Color? _nextSelectionColor;
	bool _isExtendedCharset;

	GridInputHandler _inputHandler;
	LetterCell _letterCellPrefab;

	#endregion

	#region Properties

	public TPuzzle puzzle { get; private set; }

	public override Type puzzleType
	{
		get { return typeof(TPuzzle); }
	}

	/// <summary>
	/// Fetched once from the pool prefab and cached.
	/// </summary>
	protected LetterCell letterCellPrefab
	{
		get
		{
			return _letterCellPrefab == null ?
				 _letterCellPrefab = _cellPool.prefab.GetComponent<LetterCell>() :
				 _letterCellPrefab;
		}
	}

	protected LetterCellText letterCellTextPrefab
	{
		get
		{
			return _isExtendedCharset ? tmCellText : (LetterCellText)tmProCellText;
		}
	}

	protected Vector2 scaledCellSize
	{
		// Example: dimensions (1, 1) with factor (0.9, 1.1) give (0.9, 1.1).
		get { return letterCellPrefab.Dimensions.HadamardMul(cellSizeFactor); }
	}

	protected Rect availableBounds
	{
		get
		{
			// Example: camera 10x20 and margins xMin 0.1, width 0.9 give x 1 and width 10 × (0.9 −
			// 0.1) = 8; padding x 0.05 then gives x 1.4 and width 7.2.
			var screenMargins = ScreenManager.current.contentMarginsRatio;

			var screenSize = ScreenUtils.GetOrthographicCameraWorldSize(Camera.main);
			var bounds = new Rect(
				screenSize.x * screenMargins.xMin,
				screenSize.y * screenMargins.yMin,
				screenSize.x * (screenMargins.width - screenMargins.xMin),
				screenSize.y * (screenMargins.height - screenMargins.yMin));

			return new Rect(
				bounds.xMin + bounds.width * gridPaddingRatio.x,
				bounds.yMin + bounds.height * gridPaddingRatio.y,
				bounds.width * (1 - gridPaddingRatio.x * 2f),
				bounds.height * (1 - gridPaddingRatio.y * 2f));
		}
	}

	protected Vector3 offsetToCenter
	{
		get
		{
			var cameraSize = ScreenUtils.GetOrthographicCameraWorldSize(Camera.main);
			var halfCameraSize = cameraSize / 2f;
			// Used as this transform's localPosition, moving the grid by half the camera size
			// minus the centre of the usable area.
			return halfCameraSize - availableBounds.center;
		}
	}

	#endregion

	#region Methods

	/// <summary>
	/// Unioned with a zero Rect at the origin, so the result always contains (0,0); it uses the
	/// unscaled prefab size, not scaledCellSize.
	/// </summary>
	protected Rect ComputeGridBounds(
		AbstractUniformGrid<LetterCell,TPoint> grid,
		IMap3D<TPoint> map)
	{
		var cellSize = letterCellPrefab.Dimensions;
		Rect bounds = new Rect();

		foreach (var cellPoint in grid)
		{
			var cellPos = map[cellPoint];
			var cellBounds = new Rect(cellPos.x - cellSize.x / 2f,
									  cellPos.y - cellSize.y / 2f,
									  cellSize.x,
									  cellSize.y);

			if (cellBounds.xMin < bounds.xMin) bounds.xMin = cellBounds.xMin;
			if (cellBounds.xMax > bounds.xMax) bounds.xMax = cellBounds.xMax;
			if (cellBounds.yMin < bounds.yMin) bounds.yMin = cellBounds.yMin;
			if (cellBounds.yMax > bounds.yMax) bounds.yMax = cellBounds.yMax;
		}

		return bounds;
	}

	protected override void Awake()
	{
		base.Awake();

		this._inputHandler = GetComponent<GridInputHandler>();
		this._inputHandler.enabled = false;

		this._cellPool = GetComponent<IndexedObjectPool>();
	}

	void Start()
	{
		this._inputHandler.DragStarted += OnDragStarted;
		this._inputHandler.Dragging += OnDrag;
		this._inputHandler.DragFinished += OnDragFinished;
		this._inputHandler.Clicked += OnClick;
		this._inputHandler.ClickedOutside += OnClickOutside;
		this._inputHandler.Tapped += OnTapped;

		timer.Tick += OnTimerTick;

		DataManager.current.FontChanged += OnFontChanged;
	}

	protected virtual void OnDestroy()
	{
		CleanupPuzzle();

		DataManager.current.FontChanged -= OnFontChanged;
	}

	/// <summary>
	/// Passing false leaves the grid, map and helper fields untouched.
	/// </summary>
	public override CellScaleInfo ComputeOptimalCellScaleInfo(WSPuzzle puzzle)
	{
		return ComputeOptimalCellScaleInfo(puzzle, false);
	}

	/// <param name="useAsPuzzleSettings">
	/// If true, mapHelper, grid and map are initialized and prepared
	/// </param>
	CellScaleInfo ComputeOptimalCellScaleInfo(
		WSPuzzle puzzle,
		bool useAsPuzzleSettings)
	{
		TPuzzle p = (TPuzzle)puzzle;

		// A cloned structure lets the grid hold LetterCell objects at the puzzle's points.
		var grid = (AbstractUniformGrid<LetterCell,TPoint>)p.Grid.CloneStructure<LetterCell>();

		var cellSize = scaledCellSize;
		PuzzleMapHelper<TPoint> mapHelper = new PuzzleMapHelper<TPoint>();
		// The scale-1 helper's map measures the unscaled grid and later becomes gridMap.
		mapHelper.Initialize(p, grid, cellSize, availableBounds, 1f);

		var scaleInfo = ComputeOptimalCellScaleInfo(grid, mapHelper.Map);

		PuzzleMapHelper<TPoint> scaledMapHelper = new PuzzleMapHelper<TPoint>();
		// The helper built with the computed scale is the one kept for pathfinding and
		// closest-cell lookups.
		scaledMapHelper.Initialize(p, grid, cellSize, availableBounds, scaleInfo.CellScale);

		if (useAsPuzzleSettings)
		{
			this._mapHelper = scaledMapHelper;
			this.cellGrid = grid;
			this.gridMap = mapHelper.Map;
		}
			
		return ComputeOptimalCellScaleInfo(grid, mapHelper.Map);
	}

	CellScaleInfo ComputeOptimalCellScaleInfo(AbstractUniformGrid<LetterCell,TPoint> pGrid, IMap3D<TPoint> pMap)
	{
		var cameraSize = ScreenUtils.GetOrthographicCameraWorldSize(Camera.main);
		var screenSizeDip = App.current.screenSizeDip;
		var availableBounds = this.availableBounds;
		// Example: camera 10x20 world units, screen 400x800 dip and usable area 8x16 give (320,
		// 640) dip.
		var gridBoundsDip = new Vector2(availableBounds.width / cameraSize.x * screenSizeDip.x,
										availableBounds.height / cameraSize.y * screenSizeDip.y);

		var unscaledCellSize = letterCellPrefab.Dimensions;
		float cellAspectRatio = unscaledCellSize.x / unscaledCellSize.y;

		// With 1x1 cells and grid bounds of 10x10 units, the grid is 10 cells each way, so each
		// cell may take (32, 64) dip.
		var unscaledGridBounds = ComputeGridBounds(pGrid, pMap);
		float maxHeightDip = this.maxDipWidth / cellAspectRatio;
		var unscaledGridSize = new Vector2(
			unscaledGridBounds.width / unscaledCellSize.x,
			unscaledGridBounds.height / unscaledCellSize.y);
		var maxCellSizeDip = new Vector2(
			gridBoundsDip.x / unscaledGridSize.x,
			gridBoundsDip.y / unscaledGridSize.y);
		// Clamping keeps cells from growing past maxDipWidth on large screens.
		var scaledCellSizeDip = maxCellSizeDip;
		if (scaledCellSizeDip.x > this.maxDipWidth) scaledCellSizeDip.x = this.maxDipWidth;
		if (scaledCellSizeDip.y > maxHeightDip) scaledCellSizeDip.y = maxHeightDip;

		// Converts the clamped dip size back to world units: (32/320 × 8, 64/640 × 16) = (0.8,
		// 1.6).
		var scaledGridBoundsDip = new Vector2(
			scaledCellSizeDip.x / gridBoundsDip.x * availableBounds.width,
			scaledCellSizeDip.y / gridBoundsDip.y * availableBounds.height);

		// The smaller of width-derived height and height wins, so the cell fits both axes; here
		// min(0.8, 1.6) = 0.8, giving cellScale 0.8.
		float scale = scaledGridBoundsDip.x / cellAspectRatio < scaledGridBoundsDip.y ?
					  scaledGridBoundsDip.x / cellAspectRatio :
					  scaledGridBoundsDip.y;
		float cellScale = scale / unscaledCellSize.y;
		// Example: prefab font size 0.5 becomes 0.5/20 × 800 × 0.8 = 16 dip; a minFontSizeDip of
		// 20 raises it, and the result 20/800 × 20/0.8 = 0.625 is in unscaled local units.
		var fontSizeDip = letterCellTextPrefab.FontSize / cameraSize.y * screenSizeDip.y * cellScale;
		var finalFontSizeDip = Mathf.Max(fontSizeDip, minFontSizeDip);

		return new CellScaleInfo
		{
			CellScale = cellScale,
			FontSize = finalFontSizeDip / screenSizeDip.y * cameraSize.y / cellScale
		};
	}

	public override void LoadPuzzle(WSPuzzle puzzle)
	{
		LoadPuzzle((TPuzzle)puzzle);
	}

	public void LoadPuzzle(TPuzzle puzzle)
	{
		// Set first because letterCellTextPrefab and later branches read it.
		this._isExtendedCharset = puzzle.IsExtendedCharset;

		CleanupPuzzle();

		this.puzzle = puzzle;
		this._inputHandler.enabled = false;

		this._cellPool.SetIndex(0, true);

		// Decides how the input handler resolves world points during drags.
		this._useColliders = letterCellPrefab.GetComponent<Collider2D>() != null;

		_cells = new List<LetterCell>();

		// Passing true fills cellGrid, gridMap and _mapHelper, which the loop below relies on.
		var info = ComputeOptimalCellScaleInfo(puzzle, true);
		transform.localScale = Vector3.one * info.CellScale;
		transform.localPosition = this.offsetToCenter;
		this._fontSize = info.FontSize;

		foreach (var point in this.cellGrid)
		{
			var cell = _cellPool.GetPooledObject().GetComponent<LetterCell>();
			var wsCell = puzzle.GetCell(point);

			cell.Initialize(point, letterCellTextPrefab);
			cell.transform.localPosition = gridMap[point];
			cell.transform.localScale = Vector3.one;
			// Only TMPro texts take the computed font size.
			if (cell.Text is LetterCellTextTMPro)
				cell.Text.FontSize = this._fontSize;
			cell.Letter = wsCell.Letter;
			cell.IsBlock = wsCell.IsBlock;
			cell.UpdateBackgroundColor();

			this.cellGrid[point] = cell;
			_cells.Add(cell);
		}

		// Kept off until ShowPuzzle's callback runs.
		EnableCellColliders(false);

		OnFontChanged();
		Preload();

		// Restores found words from a save with their stored colours, drawn as non-current
		// selections.
		foreach (var word in puzzle.Words)
		{
			if (!word.Found)
				continue;

			var selection = CreateSelection(word.Color);
			selection.IsCurrent = false;
			UpdateSelection(selection, word);
			_selections.Add(selection);
		}

		GridGlobalSettings.current.wordList.UpdateDisplayedWords(puzzle.Words);
		UpdateWordsLeft();

		// Tap-to-extend clicks are allowed only in bended-word puzzles.
		_inputHandler.enableClicks = puzzle.Info.AllowBendedWords;
	}

	public override void ShowPuzzle(bool animate = false)
	{
		var callback = new Action(() =>
		{
			EnableCellColliders(true);
			this._inputHandler.enabled = true;
			this.timer.Resume();
		});

		foreach (var cell in this._cells)
			cell.gameObject.SetActive(true);

		if (animate)
		{
			AnimateNewGrid(callback);
		}
		else
		{
			callback();
		}
	}

	protected abstract void AnimateNewGrid(Action onComplete);

	/// <summary>
	/// Destroys only found-word selections; _currentSelection is left alone.
	/// </summary>
	void CleanupPuzzle()
	{
		foreach (var selection in _selections)
			selection.Destroy();

		_selections.Clear();
	}

	/// <summary>
	/// Draws one throwaway selection over a word holding the first cell twice, then destroys it;
	/// the explicit black keeps the palette untouched.
	/// </summary>
	void Preload()
	{
		var selection = CreateSelection(Color.black);
		var word = new Word();

		var point = puzzle.Grid.First();
		var wsCell = puzzle.GetCell(point);
		word.AddCell(wsCell);
		word.AddCell(wsCell);

		UpdateSelection(selection, word);

		selection.Destroy();
	}

	public override bool RevealWord()
	{
		// Takes the first unfound word in list order; false means every word is found.
		var word = puzzle.Words.FirstOrDefault(w => !w.Found);
		if (word == null)
			return false;

		// Drops any unfinished selection before the revealed word takes its place.
		OnDragFinished();
		this._currentWord = word;
		_currentSelection = this.CreateSelection();

		UpdateSelection(_currentSelection, this._currentWord);
		this.MarkCurrentWordFoundIfValid();

		return true;
	}

	public void SetTimeElapsed(float time)
	{
		this.timer.elapsedTime = time;
	}

	void EnableCellColliders(bool enable)
	{
		foreach (var cell in this._cells)
		{
			var collider = cell.GetComponent<Collider2D>();
			if (collider != null)
				collider.enabled = enable;
		}
	}

	#region Event Handlers

	/// <summary>
	/// Runs at load and on the font event; non-TMPro texts keep their font.
	/// </summary>
	void OnFontChanged()
	{
		var font = DataManager.current.currentFont;

		foreach (var point in this.cellGrid)
		{
			var tmText = this.cellGrid[point].Text as LetterCellTextTMPro;
			if (tmText != null)
				tmText.Font = font;
		}
	}

	void OnTimerTick()
	{
		// Example: 125.7 s shows "02:05"; D2 only sets a minimum width, so 6000 s shows "100:00".
		if (GridGlobalSettings.current.textTimer != null)
		{
			GridGlobalSettings.current.textTimer.text =
				string.Format("{0:D2}:{1:D2}",
							  (int)this.timer.elapsedTime / 60,
							  (int)this.timer.elapsedTime % 60);
		}
	}

	static void PlaySelectSound(LetterCell cell, bool selected)
	{
		if (selected)
			GridGlobalSettings.current.PlaySoundCellSelected(cell.AudioSource);
		else
			GridGlobalSettings.current.PlaySoundCellUnselected(cell.AudioSource);
	}

	void OnTapped(LetterCell cell)
	{
		PlaySelectSound(cell, true);
	}

	/// <summary>
	/// Always reports the drag as accepted; a one-letter match is still marked found.
	/// </summary>
	bool OnDragStarted(LetterCell cell)
	{
		OnDragFinished();

		_currentWord = new Word();
		_currentWord.AddCell(LetterToWSCell(cell));
		_currentSelection = CreateSelection();

		OnCurrentWordChanged();

		return true;
	}

	/// <summary>
	/// Found selections survive because MarkWordFound nulls _currentSelection after moving it to
	/// _selections.
	/// </summary>
	void OnDragFinished()
	{
		if (_currentSelection != null)
		{
			_currentSelection.Destroy();
			_currentSelection = null;
		}

		_currentWord = null;
	}

	bool OnDrag(LetterCell fromCell, Vector3 toWorldPos)
	{
		if (puzzle.Info.AllowBendedWords)
		{
			var cells = _currentWord.Cells;
			var lastCell = cells.Last();
			// Points on a block cell or off the grid are rejected.
			var currCell = _inputHandler.WorldPointToCell(toWorldPos, _useColliders);

			if (currCell == null || currCell.IsBlock)
				return false;

			var path = _mapHelper.FindPathToCell((TPoint)lastCell.Point, (TPoint)currCell.Point, maxPathfindingLength);
			if (path == null)
				return false;

			var secondLastCell = cells.Count >= 2 ? cells[cells.Count - 2] : null;

			// Landing on the second-last cell counts as dragging back, so the word is trimmed
			// there instead of extended.
			if (secondLastCell != null && path.Last().Equals((TPoint)secondLastCell.Point))
			{
				_currentWord.RemoveCellsFrom(secondLastCell, false);
				PlaySelectSound(fromCell, false);
			}
			else
			{
				bool anythingAdded = AddCellsToSelection(path);
				if (!anythingAdded)
					return false;

				PlaySelectSound(fromCell, true);
			}
		}
		else
		{
			// Straight words are rebuilt each event as a line from the drag's start cell in the
			// closest direction.
			var fromPos = GetCellWorldPosition((TPoint)fromCell.Point);
			var closest = _mapHelper.FindClosestCell(fromPos, toWorldPos);
			if (!cellGrid.Contains(closest.CellPoint))
				return false;

			_currentWord = puzzle.GetWord(
			   LetterToWSCell(fromCell),
			   closest.Direction,
			   LetterToWSCell(cellGrid[closest.CellPoint]));
		}

		// True only when the change completed a word.
		return OnCurrentWordChanged();
	}

	void OnClick(LetterCell cell)
	{
		if (_currentSelection == null)
		{
			OnDragStarted(cell);
		}
		else
		{
			// Clicking a selected cell trims the word there, or cancels it when that is the only
			// cell.
			var existingCell = _currentWord.Cells.FirstOrDefault(c => ((TPoint)c.Point).Equals((TPoint)cell.Point));
			if (existingCell != null)
			{
				if (_currentWord.Cells.Count == 1)
				{
					OnDragFinished();
				}
				else
				{
					_currentWord.RemoveCellsFrom(existingCell, false);
					OnCurrentWordChanged();
				}
			}
			else
			{
				var cells = _currentWord.Cells;
				var lastCell = cells.Last();
				// A click may jump any distance; no path cancels the whole selection, while an
				// overlapping path is silently ignored.
				var path = _mapHelper.FindPathToCell((TPoint)lastCell.Point, (TPoint)cell.Point, 99999);
				if (path == null)
				{
					OnDragFinished();
				}
				else if (AddCellsToSelection(path))
				{
					OnCurrentWordChanged();
				}
			}
		}
	}

	void OnClickOutside(Vector3 worldPos)
	{
		OnDragFinished();
	}

	#endregion

	/// <summary>
	/// All or nothing: if any path point is already in the word, nothing is added and false is
	/// returned.
	/// </summary>
	bool AddCellsToSelection(PointList<TPoint> path)
	{
		var points = this._currentWord.Cells.Select(c => c.Point).ToList();
		if (path.Any(p => points.Contains(p)))
			return false;

		foreach (var wsPoint in path)
		{
			_currentWord.AddCell(puzzle.Grid[wsPoint]);
		}

		return true;
	}

	/// <summary>
	/// Shows the current text, redraws the selection, then checks for a match.
	/// </summary>
	bool OnCurrentWordChanged()
	{
		if (GridGlobalSettings.current.textCurrentWord != null)
		{
			GridGlobalSettings.current.textCurrentWord.text =
				_currentWord != null ? _currentWord.ToString() : string.Empty;
		}

		UpdateSelection(_currentSelection, _currentWord);

		return MarkCurrentWordFoundIfValid();
	}

	bool MarkCurrentWordFoundIfValid()
	{
		if (_currentWord != null)
		{
			// IsValid yields the matching puzzle word or null.
			var word = puzzle.IsValid(_currentWord);
			if (word != null)
			{
				MarkWordFound(word, _currentWord);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Order matters: MarkFound reads _currentSelection's colour before it is nulled, and clearing
	/// _nextSelectionColor makes the next selection draw a fresh palette colour.
	/// </summary>
	void MarkWordFound(Word word, Word selectedWord)
	{
		puzzle.MarkFound(word, selectedWord, _currentSelection.Color);

		GridGlobalSettings.current.wordList.UpdateWord(selectedWord);

		_selections.Add(_currentSelection);
		_currentSelection.OnWordFound();
		_currentSelection.IsCurrent = false;
		_currentSelection = null;
		_nextSelectionColor = null;

		this.UpdateWordsLeft();
		this.AnimateWordFound(selectedWord);
		
		// Progress fraction, e.g. 3 of 12 words found plays with 0.25.
		GridGlobalSettings.current.PlaySoundWordFound(
			(float)puzzle.Words.Count(w => w.Found) / puzzle.Words.Count);

		if (puzzle.IsCompleted)
		{
			// Captured before Stop so the game-over time is the time at completion.
			var time = timer.elapsedTime;
			timer.Stop();

			GridManager.current.DeleteSavedGame();
			DataManager.current.totalGridsSolved++;
			GridGlobalSettings.current.PlaySoundVictory();

			FireGameOver(time);
		}
		else
		{
			// An unfinished puzzle is saved with the elapsed time after every found word.
			DataManager.current.SaveGame(this.levelGroupId, this.difficulty, puzzle, this.timer.elapsedTime);
		}
	}

	void AnimateWordFound(Word word)
	{
		var firstCellWorldPos = GetCellWorldPosition((TPoint)WSToLetterCell(word.FirstCell).Point);
		var lastCellWorldPos = GetCellWorldPosition((TPoint)WSToLetterCell(word.LastCell).Point);
		// Example: first cell at (0,0) and last at (4,2) place the text at (2,1,-1).
		var worldPos = new Vector3(
			(firstCellWorldPos.x + lastCellWorldPos.x) / 2f,
			(firstCellWorldPos.y + lastCellWorldPos.y) / 2f,
			-1);

		var color = word.Color.Alpha(1).BrightnessMul(0.6f);

		Component animatedText;

		// The extended-charset branch keeps its prefab's font size; the other scales it by
		// _fontSize.
		if (_isExtendedCharset)
		{
			var animatedTextCurr = Instantiate(GridGlobalSettings.current.animatedTextTMPrefab);
			animatedTextCurr.transform.localScale = Vector3.one;
			animatedTextCurr.transform.localPosition = worldPos.AddY(0.1f);
			animatedTextCurr.text = word.ToString();
			animatedTextCurr.color = color;
			animatedText = animatedTextCurr;
		}
		else
		{
			var animatedTextCurr = Instantiate(GridGlobalSettings.current.animatedTextPrefab);
			animatedTextCurr.transform.localScale = Vector3.one;
			animatedTextCurr.transform.localPosition = worldPos.AddY(0.1f);
			animatedTextCurr.text = word.ToString();
			animatedTextCurr.fontSize = _fontSize * GridGlobalSettings.current.wordFoundSizeMultiplier;
			animatedTextCurr.color = color;
			animatedText = animatedTextCurr;
		}

		var flow = new GoTweenFlow(new GoTweenCollectionConfig().onComplete((t) =>
		{
			UnityEngine.Object.Destroy(animatedText.gameObject);
		}));

		flow.autoRemoveOnComplete = true;

		flow.insert(0, new GoTween(
			animatedText.transform,
			1.2f,
			new GoTweenConfig().setEaseType(GoEaseType.SineOut)
			.localPosition(new Vector3(0, GridGlobalSettings.current.animWordFoundDelta), true)
		));
		// The 0.5 s fade starts at 0.6 s, so the text is transparent by 1.1 s, before the 1.2 s
		// rise ends; on completion the object is destroyed.
		flow.insert(0.6f, new GoTween(
			animatedText,
			0.5f,
			new GoTweenConfig().colorProp("color", color.Alpha(0))
		));

		flow.play();
	}

	WordSelection CreateSelection()
	{
		if (_nextSelectionColor == null)
		{
			if (_remainingColors == null || _remainingColors.Count == 0)
			{
				_remainingColors = GridGlobalSettings.current.colors.ToList();
				_remainingColors.Shuffle();
			}

			// With 5 palette colours, the sixth selection triggers a reshuffled refill.
			int index = _remainingColors.Count - 1;
			_nextSelectionColor = _remainingColors[index];
			_remainingColors.RemoveAt(index);
		}

		return CreateSelection(_nextSelectionColor.Value.Alpha(lineAlpha).BrightnessMul(0.95f));
	}

	/// <summary>
	/// Cell gives a highlight, Scale a scale pulse plus highlight, anything else line styles.
	/// </summary>
	WordSelection CreateSelection(Color color)
    {
		WordSelection selection;

		if (wordSelection == WordSelectionType.Cell)
		{
			selection = new CellSelection(cellHighlightAlpha);
		}
		else if (wordSelection == WordSelectionType.Scale)
		{
			var scale = this.letterCellPrefab.transform.localScale.x;

			selection = new MultipleSelections(
				new ScaleCellSelection(
					scale,
					scale * animCellScale,
					animCellScaleDuration),
				new CellSelection(cellHighlightAlpha));
		}
		else
		{
			// The line width is first a fraction of the camera's world height: orthographicSize 5
			// with _fontSize 0.5 gives 0.5/10 = 0.05, which is 96 px on a 1920 px screen, before
			// lineSizeRatio.
			float lineWorldWidth = this._isExtendedCharset ?
							 scaledCellSize.y / (Camera.main.orthographicSize * 2) * tmLinesScale :
							 this._fontSize / (Camera.main.orthographicSize * 2);
			var lineWidth = Screen.height * lineWorldWidth * lineSizeRatio;


			bool multiLine = wordSelection == WordSelectionType.MultiLine;

			// MultiLine in bended puzzles adds a cell highlight; other line types there use one
			// welded line, and straight puzzles always use LineSelection with a highlight.
			if (puzzle.Info.AllowBendedWords)
			{
				selection = multiLine ?
					(WordSelection)new MultipleSelections(
						new MultiLineSelection(transform, lineWidth, 0),
						new CellSelection(cellHighlightAlpha)) :
					new BendedLineSelection(lineWidth);
			}
			else
			{
				selection = new MultipleSelections(
					new LineSelection(transform, lineWidth, 0),
					new CellSelection(cellHighlightAlpha));
			}
		}
        
        selection.Color = color;
        selection.IsCurrent = true;

		return selection;
    }

	void UpdateWordsLeft()
    {
		if (GridGlobalSettings.current.textWordsLeft != null)
		{
			GridGlobalSettings.current.textWordsLeft.text =
				puzzle.Words.Count(w => w.Found) + " / " + puzzle.Words.Count;
		}
	}

	void UpdateSelection(WordSelection selection, Word word)
	{
		// Maps puzzle cells to their LetterCells and hands over the local map, since selections
		// draw in this transform's space.
		var cells = word.Cells.Select(c => WSToLetterCell(c)).ToList();
		selection.SetCells(cells, this.gridMap);
	}

	Vector3 GetCellWorldPosition(TPoint point)
	{
		// Applies this transform's scale and offset to the unscaled map position.
		return transform.TransformPoint(this.gridMap[point]);
	}

	WSCell LetterToWSCell(LetterCell cell)
	{
		return puzzle.GetCell(cell.Point);
	}

	LetterCell WSToLetterCell(WSCell cell)
	{
		return cellGrid[(TPoint)cell.Point];
	}

	public LetterCell WorldPointToCell(Vector3 worldPos)
	{
		// Undoes the scale and offset first; points outside the grid give null.
		var point = this.gridMap[transform.InverseTransformPoint(worldPos)];
		return this.cellGrid.Contains(point) ? this.cellGrid[point] : null;
	}

	#endregion
}
