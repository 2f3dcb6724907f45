// Stand-in for the Unity engine (Transform, RectTransform): written from the game's calls.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    // World values compose position, rotation and scale through the parents (full TRS).
    public class Transform : Component, IEnumerable
    {
        internal Transform p;
        internal readonly List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position { get => p is null ? lp : p.TransformPoint(lp); set => lp = p is null ? value : p.InverseTransformPoint(value); }
        public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Transform parent => p;
        public int childCount => kids.Count;

        public Vector3 TransformPoint(Vector3 v) { var w = lp + lr * Vector3.Scale(ls, v); return p is null ? w : p.TransformPoint(w); }
        public Vector3 InverseTransformPoint(Vector3 v)
        {
            if (!(p is null)) v = p.InverseTransformPoint(v);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? translation : rotation * translation;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            if (parent == null) parent = null;
            if (ReferenceEquals(parent, p)) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool was = go.activeInHierarchy;
            if (!(p is null)) p.kids.Remove(this);
            p = parent;
            if (!(p is null)) p.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var s = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            if (was != go.activeInHierarchy) Engine.RefreshTree(go);
        }

        public Transform GetChild(int index) => kids[index];
        public void SetAsFirstSibling() { if (p is null) return; p.kids.Remove(this); p.kids.Insert(0, this); }
        public void SetAsLastSibling() { if (p is null) return; p.kids.Remove(this); p.kids.Add(this); }
        // A direct child by name, or a path "a/b".
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.kids.Find(k => k.go.name == part);
                if (t is null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();

        // AddComponent<RectTransform>() on a plain object swaps its Transform for a RectTransform.
        internal RectTransform ToRect()
        {
            var r = new RectTransform { lp = lp, lr = lr, ls = ls, p = p, go = go };
            r.kids.AddRange(kids);
            foreach (var k in kids) k.p = r;
            if (!(p is null)) p.kids[p.kids.IndexOf(this)] = r;
            go.comps[go.comps.IndexOf(this)] = r;
            go.tr = r;
            destroyed = true;
            r.awoken = awoken; r.on = on;
            return r;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// Here anchoredPosition is just the local position's x and y; in Unity it is measured from
        /// the anchor reference point and matches localPosition only when anchors and pivot line
        /// up.
        /// </summary>
        public Vector2 anchoredPosition { get => lp; set => lp = new Vector3(value.x, value.y, lp.z); }
    }
}
