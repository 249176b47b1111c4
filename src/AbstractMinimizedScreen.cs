/*
 * Base for a minimized screen component: subclasses toggle their buttons and display themselves,
 * exposing an onCloseEvent callback slot.
 */
using System;
using MelriRia;
using Facebook.Unity;
using Stores;
using SmartLocalization;
using UnityEngine;


public abstract class AbstractMinimizedScreen : MonoBehaviour
{

	public Action onCloseEvent { get; set; }
	public abstract void disableButtons();
	public abstract void enableButtons();
	public abstract void displayScreen();
}
