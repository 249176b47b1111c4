/*
 * Draws win lines and square outlines with Vectrosity and drives fireball and trail effects along
 * them. The two line methods build continuous, welded neon lines with a width floor of 7; when the
 * 3D flag is set, they use a late material and put the line object on layer 11. DrawSquare either
 * draws a closed outline or starts a single special-win fireball. startSquareAnimation spawns one
 * fireball for a special win or four for a scatter buildup, and keeps the buildup ones so
 * stopSquareAnimation can stop them. startLineAnimation instantiates an animated trail, spreads
 * the duration evenly over its segments and passes its completion out through
 * onLineAnimationEndEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace MelriRia
{
	public class LineDrawer	
	{
		/// <summary>
		/// Fireballs from the last scatter buildup only; special-win fireballs are never added.
		/// </summary>
		private List<FireBallMovement> fireBalls = new List<FireBallMovement>();
		private int LAYER_3D = 11;
		private string resourceRequestTag;
		
		public const int r_DefaultLineWidth = 7;
		private bool m_ShouldDrawIn3dLayer;


		public LineDrawer(string resourceRequestTag, bool shouldDrawIn3dLayer = false) 
		{
			this.resourceRequestTag = resourceRequestTag;
			m_ShouldDrawIn3dLayer = shouldDrawIn3dLayer;
		}

		public event AnimationComplete onLineAnimationEndEvent; 
		
		public VectorLine DrawLine(Vector3[] i_Points, Color i_Color, float i_Width)
		{
			// The 3D flag swaps in the late material and, after drawing, moves the line object to
			// LAYER_3D. Widths below 7 are raised to 7, so 3 becomes 7 and 9 stays 9.
			Material mat = (Material)Resources.Load("Materials/NeonLineMat");
			if(m_ShouldDrawIn3dLayer){
				mat = (Material)Resources.Load("Materials/NeonLineMatLate");
			}
			
			if(i_Width < 7)
			{
				i_Width = 7;
			}
			
			VectorLine line 						= new VectorLine("line", i_Points, i_Color, mat, i_Width, LineType.Continuous, Joins.Weld);
			
			line.continuousTexture 					= true;
			line.Draw3D();
			
			if(m_ShouldDrawIn3dLayer){
				line.vectorObject.layer = LAYER_3D;
			}
			
			return line; 
		}

		/// <summary>
		/// Builds the same line as DrawLine, with the same material choice, width floor and layer
		/// handling.
		/// </summary>
		public Vectrosity.VectorLine DrawLineForFirstShow(UnityEngine.Vector3[] i_Points, UnityEngine.Color i_Color, float i_Width, float i_Duration)
		{
			Material mat = (Material)Resources.Load("Materials/NeonLineMat");
			if (m_ShouldDrawIn3dLayer)
			{
				mat = (Material)Resources.Load("Materials/NeonLineMatLate");
			}

			if (i_Width < 7)
			{
				i_Width = 7;
			}

			VectorLine line = new VectorLine("line", i_Points, i_Color, mat, i_Width, LineType.Continuous, Joins.Weld);

			line.continuousTexture = true;
			line.Draw3D();

			if (m_ShouldDrawIn3dLayer)
			{
				line.vectorObject.layer = LAYER_3D;
			}

			return line;
		}

		public VectorLine DrawSquare(Vector3 topLeft, Vector3 bottomRight, Color i_Color, float i_Width, bool animateSquare)
		{				
			// Missing corners take x from one input and y from the other, and z from bottomRight:
			// topLeft (0,2,0) and bottomRight (3,0,1) give topRight (3,2,1) and bottomLeft
			// (0,0,1).
			Vector3 topRight  = new Vector3(bottomRight.x, topLeft.y, bottomRight.z);
			Vector3 bottomLeft = new Vector3(topLeft.x, bottomRight.y, bottomRight.z);

			if (animateSquare)
			{
				// The animated path spawns one special-win fireball at speed 0.8 with one
				// repetition and returns null, so callers must handle a null line.
				startSquareAnimation(bottomLeft, topLeft, topRight, bottomRight, 0.8f, 1, true, FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN);
				return null;
			}
			else
			{
				VectorLine line = DrawLine(new Vector3[] { bottomLeft, topLeft, topRight, bottomRight, bottomLeft }, i_Color, i_Width);
				if(m_ShouldDrawIn3dLayer){
					line.vectorObject.layer =  LAYER_3D;
				}
				return line;
			}
		}
		
		public void startSquareAnimation(Vector3 bottomLeft, Vector3 topLeft, Vector3 topRight, Vector3 bottomRight, float speed, int repetitions, bool playSound, FireLineDrawEvent eventType) 
		{
			UnityEngine.GameObject gameObject = null;

			// Only scatter buildup and special win have prefabs; any other event type leaves
			// gameObject null and nothing is spawned.
			switch (eventType)
			{
				case FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP:
					gameObject = (UnityEngine.GameObject)Resources.Load("Prefabs/Effect_Fireball_trail_with_smoke");
					break;
				case FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN:
					if (m_ShouldDrawIn3dLayer)
					{
						gameObject = (UnityEngine.GameObject)Resources.Load("Prefabs/Effect_Fireball_trail_late");
					}
					else
					{
						gameObject = (UnityEngine.GameObject)Resources.Load("Prefabs/Effect_Fireball_trail");
					}
					break;
			}
			
			if (gameObject == null)
			{
				return;
			}

			if (eventType == FireLineDrawEvent.FIRE_LINE_DRAW_SPECIAL_WIN)
			{
				// This single fireball is not stored in fireBalls, so stopSquareAnimation does not
				// reach it.
				UnityEngine.GameObject go = UnityEngine.Object.Instantiate(gameObject) as UnityEngine.GameObject;
				
				if(m_ShouldDrawIn3dLayer){
					Tools.SetLayerRecursively (go, LAYER_3D);
				}
				
				FireBallMovement FBM = go.GetComponent<FireBallMovement>();
				FBM.setResourceRequestTag(resourceRequestTag);
				FBM.LowerLeftCorner = bottomLeft;
				FBM.UpperLeftCorner = topLeft;
				FBM.UpperRightCorner = topRight;
				FBM.LowerRightCorner = bottomRight;
				FBM.Speed = speed;
				FBM.Repetitions = repetitions;
				FBM.PlaySound = playSound;
				
				FBM.startMoving();
			}
			else if (eventType == FireLineDrawEvent.FIRE_LINE_DRAW_SCATTER_BUILDUP)
			{
				// Clearing first means only this call's four fireballs are tracked afterwards.
				fireBalls.Clear();
				UnityEngine.GameObject go1 = UnityEngine.Object.Instantiate(gameObject) as UnityEngine.GameObject;
				
				if(m_ShouldDrawIn3dLayer){
					Tools.SetLayerRecursively (go1, LAYER_3D);
				}
				
				FireBallMovement FBM1 = go1.GetComponent<FireBallMovement>();
				FBM1.setResourceRequestTag(resourceRequestTag);
				FBM1.LowerLeftCorner = bottomLeft;
				FBM1.UpperLeftCorner = topLeft;
				FBM1.UpperRightCorner = topRight;
				FBM1.LowerRightCorner = bottomRight;
				FBM1.Speed = speed;
				FBM1.Repetitions = repetitions;
				FBM1.PlaySound = playSound;
				
				FBM1.startMoving();
				fireBalls.Add(FBM1);
				
				UnityEngine.GameObject go2 = UnityEngine.Object.Instantiate(gameObject) as UnityEngine.GameObject;
				
				if(m_ShouldDrawIn3dLayer){
					Tools.SetLayerRecursively (go2, LAYER_3D);
				}
				
				FireBallMovement FBM2 = go2.GetComponent<FireBallMovement>();
				FBM2.setResourceRequestTag(resourceRequestTag);
				// Each further fireball gets the same four corners rotated one place from the
				// previous one.
				FBM2.LowerLeftCorner = topLeft;
				FBM2.UpperLeftCorner = topRight;
				FBM2.UpperRightCorner = bottomRight;
				FBM2.LowerRightCorner = bottomLeft;
				FBM2.Speed = speed;
				FBM2.Repetitions = repetitions;
				FBM2.PlaySound = playSound;
				
				FBM2.startMoving();
				fireBalls.Add(FBM2);
				
				UnityEngine.GameObject go3 = UnityEngine.Object.Instantiate(gameObject) as UnityEngine.GameObject;
				
				if(m_ShouldDrawIn3dLayer){
					Tools.SetLayerRecursively (go3, LAYER_3D);
				}
				
				FireBallMovement FBM3 = go3.GetComponent<FireBallMovement>();
				FBM3.setResourceRequestTag(resourceRequestTag);
				FBM3.LowerLeftCorner = topRight;
				FBM3.UpperLeftCorner = bottomRight;
				FBM3.UpperRightCorner = bottomLeft;
				FBM3.LowerRightCorner = topLeft;
				FBM3.Speed = speed;
				FBM3.Repetitions = repetitions;
				FBM3.PlaySound = playSound;
				
				FBM3.startMoving();
				fireBalls.Add(FBM3);
				
				UnityEngine.GameObject go4 = UnityEngine.Object.Instantiate(gameObject) as UnityEngine.GameObject;
				
				if(m_ShouldDrawIn3dLayer){
					Tools.SetLayerRecursively (go4, LAYER_3D);
				}
				
				FireBallMovement FBM4 = go4.GetComponent<FireBallMovement>();
				FBM4.setResourceRequestTag(resourceRequestTag);
				FBM4.LowerLeftCorner = bottomRight;
				FBM4.UpperLeftCorner = bottomLeft;
				FBM4.UpperRightCorner = topLeft;
				FBM4.LowerRightCorner = topRight;
				FBM4.Speed = speed;
				FBM4.Repetitions = repetitions;
				FBM4.PlaySound = playSound;
				
				FBM4.startMoving();
				fireBalls.Add(FBM4);
			}
		}
		                          
		public IAnimatedLineDrawer startLineAnimation(Vector3[] points, Color color, float animationDuration, string resourceRequestTag)
		{
			// Calculate the duration per segment (total points = segments + 1)
			float speedPerSegment = animationDuration / (points.Length - 1);

			// Example: 5 points over 2 seconds give 4 segments of 0.5 seconds each; a single point
			// gives a float division by zero. The prefab is loaded with the caller's tag, not the
			// one given to the constructor.
			UnityEngine.GameObject gameObject = ResourceManager.sharedManager.LoadPrefab("Effect_LineDraw_trail", resourceRequestTag);

			UnityEngine.GameObject animatedLineObject = UnityEngine.Object.Instantiate(gameObject);
			IAnimatedLineDrawer animatedLine = animatedLineObject.GetComponent(typeof(IAnimatedLineDrawer)) as IAnimatedLineDrawer;
			animatedLine.onAnimationComplete += onLineAnimationComplete;
			animatedLine.SetMovementPoints(points);
			animatedLine.SetMovementSpeedPerSegment(speedPerSegment);
			animatedLine.SetColor(color);
			animatedLine.startMoving();

			return animatedLine;
		}

		public void stopSquareAnimation()
		{
			foreach (FireBallMovement fireBall in fireBalls)
			{
				// Fireballs already destroyed compare equal to null in Unity and are skipped.
				if (fireBall != null)
				{
					fireBall.Stop();
				}
			}

			fireBalls.Clear();
		}
		
		private void onLineAnimationComplete()
		{
			if (onLineAnimationEndEvent != null){
				onLineAnimationEndEvent();
			}
		}
		
		public void finishLineAnimationNow(IAnimatedLineDrawer fireLine){
			fireLine.FinishMovementNow();
		}
	}
}
