/*
 * A screen that sets up exit and sample-again buttons plus a list of stat text components; the
 * static helper loads the MemoryUsageLayer prefab through ResourceManager and instantiates it.
 * Awake wires the buttons and collects the texts, and Start calls sample once.
 */
using UnityEngine;
using MelriRia;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(MelriRia.Screen))]
public class MemoryUsageScreen : MonoBehaviour
{
	public tk2dUIItem exitButton;
	public tk2dUIItem sampleAgainButton;

	private MelriRia.Screen screen;

	public List<GameObject> statsTextsObj;
	private List<ITextComponent> statsTexts = new List<ITextComponent>();
	private List<Type> statsTypes = new List<Type>(){typeof(UnityEngine.Object), typeof(Texture), typeof(AudioClip), 
		typeof(Mesh), typeof(Material), typeof(GameObject), typeof(Component)};

	void Awake(){
		screen = GetComponent<MelriRia.Screen>();

		exitButton.OnClick += () =>
		{
			screen.Close();
		};

		sampleAgainButton.OnClick += () =>
		{
			sample();
		};

		foreach(GameObject obj in statsTextsObj){
			// An object without an ITextComponent adds null to statsTexts.
			statsTexts.Add((ITextComponent)obj.GetComponent(typeof(ITextComponent)));
		}
	}
	
	void Start()
	{
		sample();
	}
	
	void sample()
	{

	}

	public static void instantiateMemoryUsageScreen(){
		GameObject go;
		go = ResourceManager.sharedManager.LoadPrefab("MemoryUsageLayer");
		GameObject.Instantiate(go);
		
	}
}
