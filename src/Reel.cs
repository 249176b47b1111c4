using System.Collections.Generic;
using UnityEngine;
using MelriRia;

/// <summary>
/// One reel column. symbolList holds the visible cells from top to bottom; while spinning,
/// stripList holds the whole strip that ReelSystem builds around them. The reel transform is what
/// the spin animators move; resetStrip puts it back and returns the strip's extra cells to the pool.
/// </summary>
public class Reel : MonoBehaviour
{
	public int reelNumber;
	public int numberOfPopulatedSymbols = 20;

	public List<Symbol> symbolList = new List<Symbol>();
	public List<Symbol> stripList = new List<Symbol>();
	public List<Symbol> symbolsAboveStrip = new List<Symbol>();
	public List<Symbol> previousSymbolsAboveResult = new List<Symbol>();

	[HideInInspector]
	public Vector3 positionToAdd;
	[HideInInspector]
	public float yDistanceBetweenSymbols;

	private SymbolsPool m_SymbolsPool;
	private MachineSettings m_MachineSettings;
	private float m_SymbolHeightLocal;
	private float m_SymbolWidthLocal;
	private bool m_DefinitionsCalculated;
	private Vector3 m_CalculatedScale;
	private Vector3 m_CalculatedPosition;
	private Vector3 m_RestLocalPosition;
	private readonly List<Vector3> m_CellLocalPositions = new List<Vector3>();
	private readonly List<GameObject> m_ReelObjects = new List<GameObject>();
	private readonly List<GameObject> m_ObjectsToDestroyOnSpinStart = new List<GameObject>();

	void Awake()
	{
		m_RestLocalPosition = transform.localPosition;
	}

	public int getNumberOfPopulatedSymbols()
	{
		return numberOfPopulatedSymbols;
	}

	public void setSymbolsPool(SymbolsPool symbolsPool)
	{
		m_SymbolsPool = symbolsPool;
	}

	/// <summary>
	/// Creates the visible cells (one per row of this reel, reelNumber counting from 1), laid out
	/// downward from the top with the reel's origin at the window's centre.
	/// </summary>
	public void setMachineSettings(MachineSettings machineSettings)
	{
		m_MachineSettings = machineSettings;
		int rows = machineSettings.GetMachineTableDimensions().reelLengths[reelNumber - 1];
		m_CellLocalPositions.Clear();
		for (int i = 0; i < rows; i++)
		{
			Symbol cell = m_SymbolsPool.InstantiateSymbol(machineSettings.MACHINE_TAG);
			cell.transform.parent = transform;
			cell.transform.localScale = Vector3.one;
			m_SymbolHeightLocal = cell.symbol1x1Height;
			m_SymbolWidthLocal = cell.symbol1x1Width;
			symbolList.Add(cell);
		}
		for (int i = 0; i < rows; i++)
		{
			Vector3 local = new Vector3(0f, ((rows - 1) * 0.5f - i) * m_SymbolHeightLocal, 0f);
			m_CellLocalPositions.Add(local);
			symbolList[i].transform.localPosition = local;
		}
		calculateReelDefinitions();
	}

	/// <summary>
	/// Definitions are measured at rest; they go stale when the reel is moved or rescaled.
	/// </summary>
	public bool shouldRecalculateReelDefinitions(int stripIndex)
	{
		return !m_DefinitionsCalculated || m_CalculatedScale != transform.lossyScale || m_CalculatedPosition != transform.position;
	}

	public void calculateReelDefinitions()
	{
		m_CalculatedScale = transform.lossyScale;
		m_CalculatedPosition = transform.position;
		yDistanceBetweenSymbols = getSymbolHeight();
		Vector3 bottomLocal = m_CellLocalPositions[m_CellLocalPositions.Count - 1];
		positionToAdd = transform.TransformPoint(new Vector3(bottomLocal.x, bottomLocal.y, 0f));
		m_DefinitionsCalculated = true;
	}

	public float getSymbolHeight()
	{
		return m_SymbolHeightLocal * transform.lossyScale.y;
	}

	// The height in the reel's parent space: what a local position tween of the reel moves.
	public float getSymbolHeightUnscaled()
	{
		return m_SymbolHeightLocal * transform.localScale.y;
	}

	public float getSymbolWidth()
	{
		return m_SymbolWidthLocal * transform.lossyScale.x;
	}

	// The visible window in world space, measured at rest.
	public Bounds getViewportBounds()
	{
		float height = getSymbolHeight();
		Vector3 center = positionToAdd + new Vector3(0f, height * (symbolList.Count - 1) * 0.5f, 0f);
		return new Bounds(center, new Vector3(getSymbolWidth(), height * symbolList.Count, 0f));
	}

	public virtual bool shouldAnimateReel(int reelIndex, ISpinResult previousSpinResult, ISpinResult currentSpinResult)
	{
		return true;
	}

	public virtual void modifyReelBeforeAnimation(ISpinResult previousSpinResult, ISpinResult currentSpinResult)
	{
	}

	public virtual void onReelMovementStop()
	{
	}

	public void onSpinStart()
	{
		foreach (GameObject reelObject in m_ObjectsToDestroyOnSpinStart)
		{
			if (reelObject != null)
			{
				Destroy(reelObject);
			}
		}
		m_ObjectsToDestroyOnSpinStart.Clear();
	}

	public void addReelObjectsToDestroyOnSpinStart(GameObject reelObject)
	{
		m_ObjectsToDestroyOnSpinStart.Add(reelObject);
	}

	// The object moves with the reel from now on and goes away with the strip at the next reset.
	public void addReelObject(GameObject reelObject)
	{
		reelObject.transform.SetParent(transform, true);
		m_ReelObjects.Add(reelObject);
	}

	/// <summary>
	/// Shows the result on the visible cells: sprites, dimensions, tall and wide spans (a wide
	/// symbol continues the previous reel's cell on the same row) and the symbol animations.
	/// </summary>
	public void loadResultSymbols(ResultSymbolData[] resultSymbols, Reel previousReel)
	{
		HeightConfiguration heightConfiguration = m_MachineSettings.HEIGHT_CONFIGURATION;
		for (int i = 0; i < symbolList.Count; i++)
		{
			Symbol cell = symbolList[i];
			removeAnimatedSymbol(cell);
			cell.Reset();
			SymbolDimensions dimension = heightConfiguration.getSymbolDimensionByItemId(resultSymbols[i].itemIdentifier);
			List<string> spriteNames = m_MachineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(dimension.symbolIdentifier, dimension.itemIdentifier);
			cell.setSymbol((int)dimension.symbolIdentifier, spriteNames, heightConfiguration);
			cell.setSymbol(dimension);
		}
		applySymbolSpans(symbolsAboveStrip, previousReel);
	}

	/// <summary>
	/// For the first result shown without a strip: a tall symbol cut off at the top of the window
	/// gets its missing cells above the window, so it is drawn whole and the next strip starts
	/// from it.
	/// </summary>
	public void setTallOnStart(Reel previousReel)
	{
		if (symbolList.Count == 0)
		{
			return;
		}
		SymbolDimensions top = symbolList[0].dimensions;
		int run = 0;
		while (run < symbolList.Count && symbolList[run].dimensions.itemIdentifier == top.itemIdentifier)
		{
			run++;
		}
		int missing = top.height - run;
		if (top.isStack || missing <= 0 || 0 < previousSymbolsAboveResult.Count)
		{
			return;
		}
		float height = getSymbolHeight();
		for (int i = 0; i < missing; i++)
		{
			Symbol cell = m_SymbolsPool.InstantiateSymbol(m_MachineSettings.MACHINE_TAG);
			cell.transform.parent = transform;
			cell.transform.localScale = Vector3.one;
			cell.transform.position = symbolList[0].transform.position + new Vector3(0f, height * (missing - i), 0f);
			cell.setSymbol((int)top.symbolIdentifier, new List<string> { symbolList[0].spriteName }, m_MachineSettings.HEIGHT_CONFIGURATION);
			cell.setSymbol(top);
			previousSymbolsAboveResult.Add(cell);
		}
		for (int i = 0; i < symbolList.Count; i++)
		{
			removeAnimatedSymbol(symbolList[i]);
			symbolList[i].Reset();
		}
		applySymbolSpans(previousSymbolsAboveResult, previousReel);
	}

	/// <summary>
	/// After a spin: the strip's extra cells go back to the pool, the top padding (which now sits
	/// right above the result) is kept as the symbols above the result, the reel returns to its
	/// rest position with the kept cells where they are on screen, and the reel objects go away.
	/// </summary>
	public void resetStrip()
	{
		List<Symbol> kept = new List<Symbol>(symbolList);
		if (0 < stripList.Count)
		{
			foreach (Symbol stripSymbol in stripList)
			{
				if (!symbolList.Contains(stripSymbol) && !symbolsAboveStrip.Contains(stripSymbol))
				{
					m_SymbolsPool.DestroySymbol(stripSymbol.gameObject);
				}
			}
			previousSymbolsAboveResult = new List<Symbol>(symbolsAboveStrip);
			symbolsAboveStrip.Clear();
			stripList.Clear();
		}
		kept.AddRange(previousSymbolsAboveResult);
		Vector3[] worldPositions = new Vector3[kept.Count];
		for (int i = 0; i < kept.Count; i++)
		{
			worldPositions[i] = kept[i].transform.position;
		}
		transform.localPosition = m_RestLocalPosition;
		for (int i = 0; i < kept.Count; i++)
		{
			kept[i].transform.position = worldPositions[i];
		}
		foreach (GameObject reelObject in m_ReelObjects)
		{
			if (reelObject != null)
			{
				Destroy(reelObject);
			}
		}
		m_ReelObjects.Clear();
	}

	// Puts the visible cells back on their home positions (undoing pops toward the camera).
	public void resetPositions()
	{
		for (int i = 0; i < symbolList.Count && i < m_CellLocalPositions.Count; i++)
		{
			symbolList[i].transform.localPosition = m_CellLocalPositions[i];
		}
	}

	/// <summary>
	/// Walks the cells above the window and then the visible cells from the top: the first cell of
	/// a tall symbol draws it and carries its animation, the cells it covers hide their sprite and
	/// point at the first cell's sprite. A visible cell that continues a wide symbol of the
	/// previous reel on the same row does the same with that reel's cell.
	/// </summary>
	private void applySymbolSpans(List<Symbol> cellsAbove, Reel previousReel)
	{
		List<Symbol> cells = new List<Symbol>(cellsAbove);
		cells.AddRange(symbolList);
		Symbol head = null;
		IAnimatedSymbol headAnimation = null;
		int remaining = 0;
		for (int i = 0; i < cells.Count; i++)
		{
			Symbol cell = cells[i];
			int row = i - cellsAbove.Count;
			SymbolDimensions dimension = cell.dimensions;
			if (0 <= row && 1 < dimension.width && previousReel != null && row < previousReel.symbolList.Count
				&& previousReel.symbolList[row].dimensions != null && previousReel.symbolList[row].dimensions.itemIdentifier == dimension.itemIdentifier)
			{
				Symbol wideHead = previousReel.symbolList[row];
				cell.sprite.gameObject.SetActive(false);
				cell.graphicsNode = wideHead.graphicsNode;
				cell.setAnimatedSymbol(wideHead.animatedSymbol);
				remaining = 0;
				continue;
			}
			if (0 < remaining && head != null && head.dimensions.itemIdentifier == dimension.itemIdentifier && !dimension.isStack)
			{
				cell.sprite.gameObject.SetActive(false);
				cell.graphicsNode = head.sprite;
				cell.setAnimatedSymbol(headAnimation);
				remaining--;
				continue;
			}
			head = cell;
			remaining = dimension.height - 1;
			removeAnimatedSymbol(cell);
			headAnimation = AnimatedSymbolFactory.addAnimatedSymbolToObject(cell.sprite.gameObject, dimension, m_MachineSettings);
			if (headAnimation != null)
			{
				headAnimation.setResourceRequestString(m_MachineSettings.MACHINE_TAG);
				headAnimation.AnimationGameObject = cell.sprite.gameObject;
			}
			cell.setAnimatedSymbol(headAnimation);
		}
	}

	// The animation added for the previous result lives on the cell's sprite object.
	private void removeAnimatedSymbol(Symbol cell)
	{
		foreach (Component component in cell.sprite.GetComponentsInChildren<Component>(true))
		{
			if (component is IAnimatedSymbol && !(component is Symbol) && component.gameObject == cell.sprite.gameObject)
			{
				Destroy(component);
			}
		}
	}
}
