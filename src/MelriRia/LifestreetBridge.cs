/*
 * Holds a static Track method that takes a URL and has an empty body.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class LifestreetBridge
	{		
		public static void Track(String url)
		{}
	}
}
