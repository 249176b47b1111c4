/*
 * Builds a table type's pay lines once, in the constructor. Straight rows come from the reel
 * heights, then addWalks enumerates every one-row-step path. compareShapes orders those paths, and
 * addPath skips any already listed. The result is stored as Vector2 cells (x reel, y row), so a
 * line's index is its place in this order.
 */
using System.Collections.Generic;
using MelriRia;
using UnityEngine;

/// <summary>
/// The pay lines of a table type; each line holds one cell per reel (x = reel, y = row). The
/// straight rows come first, middle row first, then every other path that moves at most one row
/// between neighbouring reels: symmetric shapes (V, inverted V, ...) before the others, fewer
/// turns before more, rows nearer the middle first.
/// </summary>
public class LineDefinitions {
	private static readonly Dictionary<MachineTableType, int[]> reelLengths = new Dictionary<MachineTableType, int[]>() {
		{ MachineTableType.TABLE_3X5, new int[] { 3, 3, 3, 3, 3 } },
		{ MachineTableType.TABLE_4X5, new int[] { 4, 4, 4, 4, 4 } },
		{ MachineTableType.TABLE_3X3, new int[] { 3, 3, 3 } },
		{ MachineTableType.TABLE_1X3, new int[] { 1, 1, 1 } },
		{ MachineTableType.TABLE_4X4X4X3X2, new int[] { 4, 4, 4, 3, 2 } },
		{ MachineTableType.TABLE_3X4X4X4X3, new int[] { 3, 4, 4, 4, 3 } },
		{ MachineTableType.TABLE_6X6, new int[] { 6, 6, 6, 6, 6, 6 } },
		{ MachineTableType.TABLE_3X3_CLASSIC_RETRO, new int[] { 3, 3, 3 } },
		{ MachineTableType.TABLE_6X4, new int[] { 4, 4, 4, 4, 4, 4 } },
		{ MachineTableType.TABLE_6X5, new int[] { 6, 6, 6, 6, 6 } },
		{ MachineTableType.TABLE_5X5, new int[] { 5, 5, 5, 5, 5 } },
		{ MachineTableType.TABLE_5X6, new int[] { 5, 5, 5, 5, 5, 5 } },
		{ MachineTableType.TABLE_2X4X4X4X2, new int[] { 2, 4, 4, 4, 2 } },
		{ MachineTableType.TABLE_3X3X3X7X7X7, new int[] { 3, 3, 3, 7, 7, 7 } }
	};

	public Vector2[][] lines;

	public LineDefinitions(MachineTableType tableType) {
		// A table type missing from reelLengths throws KeyNotFoundException here.
		int[] lengths = reelLengths[tableType];
		List<int[]> paths = new List<int[]>();
		int tallest = 0;
		foreach (int length in lengths) {
			tallest = Mathf.Max(tallest, length);
		}
		List<int> rows = new List<int>();
		for (int row = 0; row < tallest; row++) {
			rows.Add(row);
		}
		// The key is twice the distance from the middle row. With 4 rows, rows 1 and 2 both get 1
		// and rows 0 and 3 get 3.
		rows.Sort((a, b) => Mathf.Abs(2 * a - (tallest - 1)).CompareTo(Mathf.Abs(2 * b - (tallest - 1))));
		foreach (int row in rows) {
			int[] path = new int[lengths.Length];
			for (int reel = 0; reel < lengths.Length; reel++) {
				// Rows past a shorter reel clamp to its bottom. On TABLE_4X4X4X3X2, row 3 gives
				// 3,3,3,2,1.
				path[reel] = Mathf.Min(row, lengths[reel] - 1);
			}
			addPath(paths, path);
		}
		List<int[]> walks = new List<int[]>();
		// On TABLE_3X5 this yields 99 walks. The 3 straight ones are already listed, so lines ends
		// with 99 entries.
		addWalks(walks, lengths, new int[lengths.Length], 0);
		walks.Sort((a, b) => compareShapes(a, b, tallest));
		foreach (int[] walk in walks) {
			addPath(paths, walk);
		}

		lines = new Vector2[paths.Count][];
		for (int i = 0; i < paths.Count; i++) {
			lines[i] = new Vector2[lengths.Length];
			for (int reel = 0; reel < lengths.Length; reel++) {
				lines[i][reel] = new Vector2(reel, paths[i][reel]);
			}
		}
	}

	private static void addWalks(List<int[]> paths, int[] lengths, int[] path, int reel) {
		if (reel == lengths.Length) {
			// path is one scratch array shared by the whole recursion, so each finished walk must
			// be cloned before it is stored.
			paths.Add((int[])path.Clone());
			return;
		}
		for (int row = 0; row < lengths[reel]; row++) {
			if (reel == 0 || Mathf.Abs(row - path[reel - 1]) <= 1) {
				path[reel] = row;
				addWalks(paths, lengths, path, reel + 1);
			}
		}
	}

	private static int compareShapes(int[] a, int[] b, int tallest) {
		// The arguments are swapped so that symmetric paths (true) sort first.
		int order = isSymmetric(b).CompareTo(isSymmetric(a));
		if (order == 0) {
			order = countTurns(a).CompareTo(countTurns(b));
		}
		// Reel by reel, the cell nearer the middle comes first, then the lower row. Distinct walks
		// differ on some reel, so no two compare equal.
		for (int reel = 0; order == 0 && reel < a.Length; reel++) {
			order = Mathf.Abs(2 * a[reel] - (tallest - 1)).CompareTo(Mathf.Abs(2 * b[reel] - (tallest - 1)));
			if (order == 0) {
				order = a[reel].CompareTo(b[reel]);
			}
		}
		return order;
	}

	private static bool isSymmetric(int[] path) {
		// The middle reel of an odd count is never compared. 0,1,2,1,0 is symmetric.
		for (int i = 0; i < path.Length / 2; i++) {
			if (path[i] != path[path.Length - 1 - i]) {
				return false;
			}
		}
		return true;
	}

	private static int countTurns(int[] path) {
		int turns = 0;
		for (int i = 1; i < path.Length; i++) {
			// This counts row changes, not direction changes, so 0,1,2,1,0 counts 4.
			if (path[i] != path[i - 1]) {
				turns++;
			}
		}
		return turns;
	}

	private static void addPath(List<int[]> paths, int[] path) {
		foreach (int[] existing in paths) {
			if (System.Linq.Enumerable.SequenceEqual(existing, path)) {
				return;
			}
		}
		paths.Add(path);
	}
}
