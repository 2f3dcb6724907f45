// Stand-in for Spine (Esoteric Software's skeletal animation runtime, core and Unity parts): written from the game's calls.
using System;
using UnityEngine;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[4];
        public int Count;
        public void Add(T item)
        {
            if (Count == Items.Length) Array.Resize(ref Items, Count * 2);
            Items[Count++] = item;
        }
    }

    public class BoneData
    {
        public float x, y, scaleX = 1, scaleY = 1, shearX, shearY;
    }

    public class Bone
    {
        public BoneData data;
        public float x, y, scaleX, scaleY, shearX, shearY;
        public Bone(BoneData data) { this.data = data; SetToSetupPose(); }
        public void SetToSetupPose() { x = data.x; y = data.y; scaleX = data.scaleX; scaleY = data.scaleY; shearX = data.shearX; shearY = data.shearY; }
    }

    public class Skeleton { public ExposedList<Bone> bones = new ExposedList<Bone>(); }

    public class Event { }

    public static class Animation
    {
        // Index (a multiple of step) of the first entry whose value is greater than target.
        public static int binarySearch(float[] values, float target, int step)
        {
            int lo = 0, hi = values.Length / step - 1;
            while (lo < hi) { int mid = (lo + hi) / 2; if (values[mid * step] > target) hi = mid; else lo = mid + 1; }
            return lo * step;
        }
    }

    // Each span between two keys is linear (default) or a Bezier curve (cx1, cy1, cx2, cy2).
    public abstract class CurveTimeline
    {
        readonly float[][] curves;
        protected CurveTimeline(int frameCount) { curves = new float[Math.Max(frameCount - 1, 0)][]; }
        public void SetCurve(int frameIndex, float cx1, float cy1, float cx2, float cy2) { curves[frameIndex] = new[] { cx1, cy1, cx2, cy2 }; }

        public float GetCurvePercent(int frameIndex, float percent)
        {
            percent = Math.Clamp(percent, 0, 1);
            var c = curves[frameIndex];
            if (c == null) return percent;
            Func<float, float, float, float> bz = (t, a, b) => 3 * (1 - t) * (1 - t) * t * a + 3 * (1 - t) * t * t * b + t * t * t;
            float lo = 0, hi = 1;
            // Bisects the curve's x 30 times for a near-exact answer, whereas Spine's runtime
            // samples each curve at a few fixed points and interpolates between them, so values
            // can differ slightly.
            for (int i = 0; i < 30; i++) { float m = (lo + hi) / 2; if (bz(m, c[0], c[2]) < percent) lo = m; else hi = m; }
            return bz((lo + hi) / 2, c[1], c[3]);
        }

        public abstract void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha);
    }

    // Keys of (time, x, y) moving a bone from its setup position.
    public class TranslateTimeline : CurveTimeline
    {
        public const int ENTRIES = 3;
        protected const int PREV_TIME = -3, PREV_X = -2, PREV_Y = -1, X = 1, Y = 2;
        public int boneIndex;
        public float[] frames;

        public TranslateTimeline(int frameCount) : base(frameCount) { frames = new float[frameCount * ENTRIES]; }

        public void SetFrame(int frameIndex, float time, float x, float y)
        {
            frameIndex *= ENTRIES;
            frames[frameIndex] = time; frames[frameIndex + X] = x; frames[frameIndex + Y] = y;
        }

        public override void Apply(Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha)
        {
            if (time < frames[0]) return;
            Bone bone = skeleton.bones.Items[boneIndex];
            float x, y;
            if (time >= frames[frames.Length - ENTRIES]) { x = frames[frames.Length + PREV_X]; y = frames[frames.Length + PREV_Y]; }
            else
            {
                int i = Animation.binarySearch(frames, time, ENTRIES);
                float px = frames[i + PREV_X], py = frames[i + PREV_Y], ft = frames[i];
                float p = GetCurvePercent(i / ENTRIES - 1, 1 - (time - ft) / (frames[i + PREV_TIME] - ft));
                x = px + (frames[i + X] - px) * p; y = py + (frames[i + Y] - py) * p;
            }
            bone.x += (bone.data.x + x - bone.x) * alpha;
            bone.y += (bone.data.y + y - bone.y) * alpha;
        }
    }
}

namespace Spine.Unity
{
    // Art placeholder: the host makes one with only a name.
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public SkeletonDataAsset(string name) { this.name = name; }
    }

    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public bool loop;
        public string AnimationName;
        /// <summary>
        /// Does nothing here; in spine-unity it builds the skeleton and animation state from
        /// skeletonDataAsset.
        /// </summary>
        public void Initialize(bool overwrite) { }
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        /// <summary>
        /// Also empty here; spine-unity builds the skeleton from skeletonDataAsset in this call.
        /// </summary>
        public void Initialize(bool overwrite) { }
        public void Rebuild(CanvasUpdate update) { }
    }
}
