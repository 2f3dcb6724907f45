/*
 * Animates a bone's shear the same way as the scale timeline, but adds the keyed value to the
 * setup shear instead of multiplying by it, then blends the current shear toward that sum by
 * alpha.
 */
namespace Spine {
	public class ShearTimeline : TranslateTimeline {
		public ShearTimeline (int frameCount)
			: base(frameCount) {
		}

		override public void Apply (Skeleton skeleton, float lastTime, float time, ExposedList<Event> firedEvents, float alpha) {
			float[] frames = this.frames;
			if (time < frames[0]) return; // Time is before first frame.

			Bone bone = skeleton.bones.Items[boneIndex];

			// After the last key, the final X and Y offsets are held, read through the negative
			// PREV offsets from the end of the array.
			if (time >= frames[frames.Length - ENTRIES]) { // Time is after last frame.
				bone.shearX += (bone.data.shearX + frames[frames.Length + PREV_X] - bone.shearX) * alpha;
				bone.shearY += (bone.data.shearY + frames[frames.Length + PREV_Y] - bone.shearY) * alpha;
				return;
			}

			// Interpolate between the previous frame and the current frame.
			int frameIndex = Animation.binarySearch(frames, time, ENTRIES);
			float prevX = frames[frameIndex + PREV_X];
			float prevY = frames[frameIndex + PREV_Y];
			float frameTime = frames[frameIndex];
			// Same percent as for scale: 0 at the previous key and 1 at the found key, shaped by
			// the previous key's curve.
			float percent = GetCurvePercent(frameIndex / ENTRIES - 1,
				1 - (time - frameTime) / (frames[frameIndex + PREV_TIME] - frameTime));

			// For example, setup 10, keyed 5 and current 0 give a target of 15; alpha 0.5 moves
			// shearX to 7.5.
			bone.shearX += (bone.data.shearX + (prevX + (frames[frameIndex + X] - prevX) * percent) - bone.shearX) * alpha;
			bone.shearY += (bone.data.shearY + (prevY + (frames[frameIndex + Y] - prevY) * percent) - bone.shearY) * alpha;
		}
	}
}
