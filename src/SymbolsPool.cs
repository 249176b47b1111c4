using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive reel cells for reuse, so strips can be built every spin without instantiating
/// the symbol prefab each time.
/// </summary>
public class SymbolsPool : MonoBehaviour
{
	private readonly Stack<Symbol> m_FreeSymbols = new Stack<Symbol>();

	// Creates size cells up front from the machine's symbol prefab.
	public void Construct(string resourceRequestTag, int size)
	{
		for (int i = 0; i < size; i++)
		{
			Symbol symbol = createSymbol(resourceRequestTag);
			symbol.gameObject.SetActive(false);
			m_FreeSymbols.Push(symbol);
		}
	}

	public Symbol InstantiateSymbol(string resourceRequestTag)
	{
		Symbol symbol = (m_FreeSymbols.Count > 0) ? m_FreeSymbols.Pop() : createSymbol(resourceRequestTag);
		symbol.gameObject.SetActive(true);
		symbol.Reset();
		return symbol;
	}

	public void DestroySymbol(GameObject symbolObject)
	{
		symbolObject.transform.parent = transform;
		symbolObject.SetActive(false);
		m_FreeSymbols.Push(symbolObject.GetComponent<Symbol>());
	}

	private Symbol createSymbol(string resourceRequestTag)
	{
		GameObject symbolObject = (GameObject)Object.Instantiate(ResourceManager.sharedManager.LoadPrefab("Symbol", resourceRequestTag));
		symbolObject.transform.parent = transform;
		return symbolObject.GetComponent<Symbol>();
	}
}
