// Stand-in for the engine: 2D physics. Bodies fall under gravity and take forces on each fixed
// step; a solid body is pushed out of solid colliders that have no body; trigger overlaps send
// OnTriggerEnter2D, OnTriggerStay2D and OnTriggerExit2D to the scripts of both objects.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Rigidbody2D : Component {
		public float mass = 1;
		public float gravityScale = 1;
		public float drag;
		public Vector2 velocity;
		Vector2 force;

		public void AddForce(Vector2 added) {
			force = force + added;
		}

		internal void Integrate(float dt) {
			velocity = velocity + (Physics2D.gravity * gravityScale + force / mass) * dt;
			velocity = velocity * (1 / (1 + drag * dt));
			force = Vector2.zero;
			transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	public class Collider2D : Behaviour {
		public bool isTrigger;

		internal virtual void GetBox(out Vector2 min, out Vector2 max) {
			min = max = transform.position;
		}
	}

	/// <summary>
	/// An axis-aligned box: size and offset are scaled by the object's scale; rotation is left out.
	/// </summary>
	public sealed class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;

		internal override void GetBox(out Vector2 min, out Vector2 max) {
			Vector3 scale = transform.localScale;
			Vector2 center = (Vector2)transform.position + new Vector2(offset.x * scale.x, offset.y * scale.y);
			Vector2 half = new Vector2(Math.Abs(size.x * scale.x) / 2, Math.Abs(size.y * scale.y) / 2);
			min = center - half;
			max = center + half;
		}
	}

	public static class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);

		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() {
			touching.Clear();
		}

		internal static void Step(float dt) {
			List<Collider2D> colliders = new List<Collider2D>();
			List<Rigidbody2D> bodies = new List<Rigidbody2D>();
			foreach (GameObject go in Engine.LiveObjects().ToArray()) {
				if (go.activeInHierarchy) {
					Rigidbody2D body = go.GetComponent<Rigidbody2D>();
					body?.Integrate(dt);
					foreach (Component component in go.components) {
						if (component is Collider2D collider && collider.enabled) {
							colliders.Add(collider);
							bodies.Add(body);
						}
					}
				}
			}
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i];
					Collider2D b = colliders[j];
					Rigidbody2D bodyA = bodies[i];
					Rigidbody2D bodyB = bodies[j];
					if (a.gameObject == b.gameObject || (bodyA == null && bodyB == null)) {
						continue;
					}
					a.GetBox(out Vector2 minA, out Vector2 maxA);
					b.GetBox(out Vector2 minB, out Vector2 maxB);
					float overlapX = Math.Min(maxA.x - minB.x, maxB.x - minA.x);
					float overlapY = Math.Min(maxA.y - minB.y, maxB.y - minA.y);
					if (overlapX <= 0 || overlapY <= 0) {
						continue;
					}
					// Only triggers and a body against a bodiless collider are handled; two solid
					// colliders that both have bodies pass through each other, where Unity pushes
					// them apart, and no OnCollisionEnter2D or other collision message is ever
					// sent.
					if (a.isTrigger || b.isTrigger) {
						now.Add((a, b));
					} else if (bodyA != null && bodyB == null) {
						PushOut(bodyA, minA, maxA, minB, maxB, overlapX, overlapY);
					} else if (bodyB != null && bodyA == null) {
						PushOut(bodyB, minB, maxB, minA, maxA, overlapX, overlapY);
					}
				}
			}
			foreach ((Collider2D, Collider2D) pair in touching) {
				if (!now.Contains(pair)) {
					Tell(pair, "OnTriggerExit2D");
				}
			}
			foreach ((Collider2D, Collider2D) pair in now) {
				if (!touching.Contains(pair)) {
					Tell(pair, "OnTriggerEnter2D");
				}
				Tell(pair, "OnTriggerStay2D");
			}
			touching = now;
		}

		/// <summary>
		/// Moves the body out along the shallower axis and stops it along that axis.
		/// </summary>
		static void PushOut(Rigidbody2D body, Vector2 min, Vector2 max, Vector2 otherMin, Vector2 otherMax, float overlapX, float overlapY) {
			Vector3 position = body.transform.position;
			if (overlapY <= overlapX) {
				bool above = min.y + max.y > otherMin.y + otherMax.y;
				position.y += above ? overlapY : -overlapY;
				if (above ? body.velocity.y < 0 : body.velocity.y > 0) {
					body.velocity.y = 0;
				}
			} else {
				bool right = min.x + max.x > otherMin.x + otherMax.x;
				position.x += right ? overlapX : -overlapX;
				if (right ? body.velocity.x < 0 : body.velocity.x > 0) {
					body.velocity.x = 0;
				}
			}
			body.transform.position = position;
		}

		/// <summary>
		/// Each side hears of the other, when it is still live.
		/// </summary>
		static void Tell((Collider2D, Collider2D) pair, string message) {
			Notify(pair.Item1, pair.Item2, message);
			Notify(pair.Item2, pair.Item1, message);
		}

		static void Notify(Collider2D self, Collider2D other, string message) {
			if (self.destroyed || !self.gameObject.activeInHierarchy) {
				return;
			}
			foreach (Component component in self.gameObject.components.ToArray()) {
				if (component is MonoBehaviour script) {
					Engine.Send(script, message, other);
				}
			}
		}
	}
}
