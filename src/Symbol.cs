/*
 * A single reel symbol. It holds its tk2d sprite, its size in cells, its dimensions and an
 * optional IAnimatedSymbol, and it offers static weighted pickers for symbol dimensions and size
 * indices. Reset restores the 1x1 state and measures the 1x1 bounds from the untrimmed sprite.
 * Awake calls Reset and then caches the sprite collection used by setSymbol. Animation requests
 * pass through getAnimationForEvent to the attached animator, and setAnimatedSymbol registers this
 * symbol with that animator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Symbol : MonoBehaviour
{
	private int symbolSpriteIndex;
	public tk2dSprite sprite;
	tk2dSpriteCollectionData m_tk2dSpriteCollection;
	tk2dSpriteCollectionData m_sharedTk2dSpriteCollection;
	[HideInInspector]
	public tk2dSprite graphicsNode;
	public int height;
	public int width;
	[HideInInspector]
	public float symbol1x1Width;
	[HideInInspector]
	public float symbol1x1Height;
	private bool m_shouldAnimate = true;
	public bool shouldAnimate
	{
		get
		{
			return m_shouldAnimate;
		}
		set
		{
			m_shouldAnimate = value;
		}
	}

	public string spriteName { get; private set; }
	public MelriRia.IAnimatedSymbol animatedSymbol { get; private set; }
	public int symbolIndex { get; private set; }
	public MelriRia.SymbolDimensions dimensions { get; private set; }

	#region MonoBehaviour

	void Awake ()
	{
		Reset();
		// The collection is cached once, so later sprite switches in setSymbol always draw from
		// the collection present at Awake.
		m_tk2dSpriteCollection = sprite.Collection;
	}
	
	// Use this for initialization
	void Start () {

	}
	
	#endregion

	public void Reset()
	{
		height = 1;
		width = 1;
		symbol1x1Width = sprite.GetUntrimmedBounds().size.x;
		symbol1x1Height = sprite.GetUntrimmedBounds().size.y;
		graphicsNode = sprite;
		// Only the reference is cleared; the old animator keeps this symbol in its own underlying
		// list.
		animatedSymbol = null;
		sprite.gameObject.SetActive(true);
		gameObject.SetActive(true);
		m_shouldAnimate = true;
	}

	// Update is called once per frame
	void Update ()
	{
	}
	
	public string GetGraphicsNodeSpriteName()
	{
		return graphicsNode.GetCurrentSpriteDef().name;
	}
	
	/// <summary>
	/// Weighted pick. For example, if the remaining odds are 3 and 1, the total is 4 and randomOdd
	/// is 0..3: values 0–2 pick the first entry and 3 picks the second. An empty list or all-zero
	/// odds returns null.
	/// </summary>
	public static MelriRia.SymbolDimensions getRandomSymbolWithMaxHeight(int reelNumber, int maxHeight, List<MelriRia.SymbolDimensions> symbolDimensionsForGeneration)
	{
		List<MelriRia.SymbolDimensions> availableSymbolDimensions = new List<MelriRia.SymbolDimensions>();
		
		foreach (MelriRia.SymbolDimensions dimension in symbolDimensionsForGeneration)
		{
			availableSymbolDimensions.Add(dimension);
		}
		
		// Stacked symbols survive this filter even when taller than maxHeight.
		availableSymbolDimensions.RemoveAll(x => (maxHeight < x.height && !x.isStack));
		availableSymbolDimensions.RemoveAll(x => (x.isLimitedToSpecificReels && !x.specificReelsList.Contains(reelNumber)));
 
		
		int maxViableOdd = 0;
		foreach (MelriRia.SymbolDimensions symbolDimension in availableSymbolDimensions)
		{
			maxViableOdd += symbolDimension.odds;
		}
		
		int randomOdd = UnityEngine.Random.Range(0, maxViableOdd);
		int checkedOdds = 0;
		for (int i = 0; i<availableSymbolDimensions.Count; i++)
		{
			checkedOdds += availableSymbolDimensions[i].odds;
			if (randomOdd < checkedOdds)
			{
				return availableSymbolDimensions[i];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns a size index, not a size. With an odds list, index i wins in proportion to
	/// symbolOdds[i]; for example, odds [0,5,5] never return 0.
	/// </summary>
	public static int getRandomSymbolWithMaxSize(bool hasJackpot, MelriRia.MachineType machineType, int maxSize, List<int> symbolOdds, MelriRia.HeightConfiguration heightConfiguration)
	{
		int symbolSize = 0;
	
		if (symbolOdds != null && symbolOdds.Count > 0)
		{
			int maxViableOdd = 0;
			for ( int i = 0; i < symbolOdds.Count; i++ )
			{
				maxViableOdd += symbolOdds[i];
			}
		
			int randomOdd = Random.Range(0, maxViableOdd);
			int checkedOdds = 0;
			for (int i = 0; i < symbolOdds.Count; i++ )
			{
				checkedOdds += symbolOdds[i];
				if (randomOdd < checkedOdds)
				{
					symbolSize = i;
					break;
				}
			}

		}
		else
		{
			int[] sizes = heightConfiguration.getSizesInArray();
		
			do
			{
				
				if (hasJackpot)
				{
					// The integer Range excludes its upper bound, giving 0..10 with a jackpot and
					// 0..9 without; classic machines override this to 0..3. Draws repeat until
					// sizes[index] is at most maxSize.
					symbolSize = Random.Range(0, 11);
				}
				else
				{
					symbolSize = Random.Range(0, 10);
				}
		
				if (machineType == MelriRia.MachineType.CLASSIC)//custom behaviour for classic machine
				{
					symbolSize = Random.Range(0, 4);
				}
			
			} while (maxSize < sizes[symbolSize]);
		}
		
		return symbolSize;
	}
	
	public Vector3 getGraphicsNodePosition()
	{
		return graphicsNode.transform.position;
	}
	
	public Vector3 getGraphicsNodeBounds()
	{
		// Stacked symbols report 1x1 bounds; others scale by their cells, so a 2x3 symbol gives
		// 2·width by 3·height.
		if (!dimensions.isStack)
		{
			return new Vector3(symbol1x1Width * dimensions.width, symbol1x1Height * dimensions.height);
		}
		return new Vector3(symbol1x1Width, symbol1x1Height);
	}
	
	public Vector3 getSymbolPosition()
	{
		return sprite.transform.position;
	}
	
	public Vector3 getSymbolBounds()
	{
		return new Vector3(symbol1x1Width, symbol1x1Height);
	}
	
	public IEnumerator getAnimationForEvent(MelriRia.SymbolAnimationEvents symbolEvent, int reelNumber, bool soundShouldPlay = true)
	{
		// Null means no animation, either because no animator is attached or because shouldAnimate
		// is false.
		if (animatedSymbol != null && this.m_shouldAnimate == true)
		{
			return animatedSymbol.getAnimationForEvent(symbolEvent, reelNumber, soundShouldPlay);
		}
		return null;
	}
	
	public void setAnimatedSymbol(MelriRia.IAnimatedSymbol animatedSymbol)
	{
		if (animatedSymbol != null)
		{
			this.animatedSymbol = animatedSymbol;
			// Registering this symbol lets the animator hide or rescale its sprite.
			animatedSymbol.addUnderlyingSymbol(this);
		}
		else
		{
		}
	}
	
	public void setSymbol(MelriRia.SymbolDimensions dimension)
	{
		dimensions = dimension;
	}

	public void setSymbol(int symbolIndex, List<string> symbolSpriteNames, MelriRia.HeightConfiguration heightConfiguration)
	{

		this.symbolIndex = symbolIndex;

		// A random variant is chosen from the given sprite names.
		int randomSpriteIndex = UnityEngine.Random.Range(0, symbolSpriteNames.Count);
		string symbolSpriteName = symbolSpriteNames[randomSpriteIndex];

		// The enum name of symbolIndex serves as the item id for the dimension lookup.
		dimensions = heightConfiguration.getSymbolDimensionByItemId(((OddsData.SYMBOLS)symbolIndex).ToString());
		if (heightConfiguration.hasMysteryBox && symbolIndex == 15)
		{
			heightConfiguration.setMysteryBoxSprite(sprite, symbolSpriteName);
		}
		else
		{
		
			sprite.SetSprite(m_tk2dSpriteCollection, symbolSpriteName);
		}
		spriteName = symbolSpriteName;
	}

	/// <summary>
	/// The suffix is added only once; a missing gray-out sprite is logged and the current sprite is
	/// kept.
	/// </summary>
	public void GrayOutSprite()
	{
		if (!spriteName.EndsWith("_grayout"))
		{
			if (sprite.Collection.spriteExists(spriteName + "_grayout"))
			{
				spriteName += "_grayout";
				sprite.SetSprite(spriteName);
			}
			else
			{
				MelriRia.LogManager.sharedManager.LogError(spriteName + "_grayout doesn't exists in collection");
			}
		}
	}
}
