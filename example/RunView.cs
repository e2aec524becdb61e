// What the game camera shows of a run, read off the scene's objects as the game placed them: the knight, then the tiles
// ahead along the path with their kind and, lane by lane, how far ahead what stands on them is.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Example {
	internal static class RunView {
		const int Tiles = 5;

		internal static string Show(Character k) {
			StringBuilder sb = new StringBuilder();
			string state = k.IsDead() ? "dead" : k.IsJumping() ? "jumping" : k.isSliding() ? "sliding" : k.HeightAboveGround > k.FallThresh ? "falling" : "running";
			sb.AppendLine("knight: " + k.CurrentLane.ToString().ToLower() + " lane, " + (int)k.distanceTraveled + " m, " + state);
			// Distances are along the path from the knight: to a tile's centre, then along its way across the tile.
			PathTile tile = k.currentTile != null ? k.currentTile : k.nextTile;
			Vector3 dir = k.transform.forward;
			float d = tile != null ? Vector3.Dot(tile.transform.position - k.transform.position, dir) : 0f;
			for (int n = 0; tile != null && n < Tiles; n++) {
				List<string> ways = new List<string>();
				PathTile next = null;
				foreach (PathTile.CardinalDirection way in tile.ValidConnections()) {
					// Once the knight has turned on a tile, only the way it took is left.
					if (n == 0 && tile.TurnPerformed && Vector3.Dot(PathTile.PositionOffsetForDirection(way), dir) <= 0f) continue;
					int turn = ((int)way - (int)tile.TileOrientation + 4) % 4;
					ways.Add(turn == 0 ? "ahead" : turn == 1 ? "right" : "left");
					next = tile.PathConnections[(int)way];
				}
				sb.AppendLine("  " + (int)d + " m: " + Kind(tile, ways));
				Lanes(sb, k, tile, d, dir);
				if (ways.Count != 1 || next == null) break;
				d += 20f;
				dir = PathTile.PositionOffsetForDirection(next.TileOrientation) / 20f;
				tile = next;
			}
			return sb.ToString();
		}

		static string Kind(PathTile t, List<string> ways) {
			TileVisualization v = t.Visualization;
			string kind = t.TileClass == PathTile.TileClassification.Trap ? (v.GetComponentInChildren<LavaTrigger>() != null ? "lava pit" : "trap: " + v.VizTrapType)
				: t.TileClass == PathTile.TileClassification.Treasure ? "treasure room" : t.TileClass.ToString().ToLower();
			return ways.Count == 1 && ways[0] == "ahead" ? kind : "turn " + string.Join(" or ", ways);
		}

		// What stands on the tile, lane by lane, from the nearest: loot counted in runs, the rest by name (high ones need a jump).
		static void Lanes(StringBuilder sb, Character k, PathTile tile, float d, Vector3 dir) {
			Vector3 right = new Vector3(dir.z, 0f, -dir.x);
			List<KeyValuePair<float, string>>[] lanes = { new List<KeyValuePair<float, string>>(), new List<KeyValuePair<float, string>>(), new List<KeyValuePair<float, string>>() };
			foreach (Component c in tile.GetComponentsInChildren<Component>()) {
				string what = What(c);
				Vector3 p = c.transform.position - tile.transform.position;
				float at = d + Vector3.Dot(p, dir), side = Vector3.Dot(p, right);
				if (what == null || at < 0f) continue;
				if (p.y > 2f) what += " (high)";
				lanes[side < -k.LaneWidth / 2f ? 0 : side > k.LaneWidth / 2f ? 2 : 1].Add(new KeyValuePair<float, string>(at, what));
			}
			string[] names = { "left", "middle", "right" };
			for (int i = 0; i < 3; i++) {
				lanes[i].Sort((a, b) => a.Key.CompareTo(b.Key));
				List<string> items = new List<string>();
				int loot = 0;
				float from = 0f, to = 0f;
				foreach (KeyValuePair<float, string> e in lanes[i]) {
					if (e.Value == "loot") {
						if (loot++ == 0) from = e.Key;
						to = e.Key;
						continue;
					}
					if (loot > 0) items.Add(Loot(loot, from, to));
					loot = 0;
					items.Add(e.Value + " " + (int)e.Key + " m");
				}
				if (loot > 0) items.Add(Loot(loot, from, to));
				if (items.Count > 0) sb.AppendLine("    " + names[i] + ": " + string.Join(", ", items));
			}
		}

		static string Loot(int n, float from, float to) { return "loot x" + n + " " + (int)from + "-" + (int)to + " m"; }

		static string What(Component c) {
			if (c is TreasureChest) return "chest";
			if (c is Loot) return "loot";
			if (c is Shield) return "shield";
			if (c is Sword) return "sword";
			if (c is ManaCrystal) return "mana crystal";
			if (c is Rampage) return "turkey leg";
			if (c is Collectible) return "collectible " + ((Collectible)c).MyType;
			if (c is AbstractCritter) return "critter " + c.gameObject.name;
			return c is AbstractObstacle ? "obstacle " + c.gameObject.name : null;
		}
	}
}
