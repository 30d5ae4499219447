// Stand-in for the engine's Transform: a parent/child tree with local position, rotation and scale, and the
// world values, directions and matrices derived from them.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentT;
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentT; set => SetParent(value, true); }
		public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			bool wasActive = gameObject != null && gameObject.activeInHierarchy;
			parentT?.children.Remove(this);
			parentT = p;
			p?.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; }
			if (gameObject == null) return;
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive && !nowActive) Lifecycle.Deactivate(gameObject);
			else if (!wasActive && nowActive) Lifecycle.Activate(gameObject);
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		internal IEnumerable<Transform> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) yield break;
			yield return this;
			foreach (var c in children.ToList())
				foreach (var d in c.SelfAndDescendants(includeInactive)) yield return d;
		}

		public Vector3 position
		{
			get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
			set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentT == null ? localRotation : parentT.rotation * localRotation;
			set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		/// <summary>
		/// Unity sets right with a from-to rotation from Vector3.right, but this stub builds a look
		/// rotation with world up, so any roll in the current rotation is dropped.
		/// </summary>
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.LookRotation(Vector3.Cross(value, Vector3.up), Vector3.up); }
		/// <summary>
		/// Unity sets up with a from-to rotation from Vector3.up; here the new forward comes from
		/// the cross of the current right with the given value.
		/// </summary>
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.LookRotation(Vector3.Cross(right, value), value); }

		public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 TransformDirection(float x, float y, float z) => rotation * new Vector3(x, y, z);

		public Matrix4x4 localToWorldMatrix => parentT == null
			? Matrix4x4.TRS(localPosition, localRotation, localScale)
			: parentT.localToWorldMatrix * Matrix4x4.TRS(localPosition, localRotation, localScale);
		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				// inverse of T*R*S chain: build it from the inverse of each level
				Matrix4x4 inv = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Inverse(localScale))
					* Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(localRotation), Vector3.one)
					* Matrix4x4.TRS(-localPosition, Quaternion.identity, Vector3.one);
				return parentT == null ? inv : inv * parentT.worldToLocalMatrix;
			}
		}
		static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

		public void Translate(Vector3 t) => Translate(t, Space.Self);
		public void Translate(Vector3 t, Space space) => position += space == Space.Self ? TransformDirection(t) : t;
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(float x, float y, float z, Space space) => Translate(new Vector3(x, y, z), space);

		public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(float x, float y, float z, Space space) => Rotate(new Vector3(x, y, z), space);
		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
		public void Rotate(Vector3 axis, float angle, Space space)
		{
			if (space == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Vector3 target) => LookAt(target, Vector3.up);
		public void LookAt(Vector3 target, Vector3 worldUp) { if (target != position) rotation = Quaternion.LookRotation(target - position, worldUp); }
		public void LookAt(Transform target) => LookAt(target.position);
	}
}
