// Stand-in for DOTween: the shortcut tweens the game calls on Transform, Rigidbody2D, CanvasGroup and TMP_Text.
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.position, x => target.position = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.x, x =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(x, p.y, p.z);
            }, endValue, duration).SetTarget(target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.y, y =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, y, p.z);
            }, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue, duration).SetTarget(target);
        }

        // The scale swings through 2 * vibrato peaks that alternate in sign and shrink linearly, each
        // segment eased on its own (as DOTween eases each punch segment); negative swings are scaled
        // by elasticity, and the tween ends exactly on the start scale.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            int segments = 2 * Math.Max(1, vibrato) + 1;
            Vector3 start = Vector3.zero;
            return DOTween.Create(duration, t => start = target.localScale, (t, p) =>
            {
                if (p >= 1f || p <= 0f)
                {
                    target.localScale = start;
                    return;
                }
                float x = p * segments;
                int i = (int)x;
                float a = PunchPeak(i, segments, elasticity), b = PunchPeak(i + 1, segments, elasticity);
                target.localScale = start + punch * (a + (b - a) * t.Eased(x - i));
            }).SetTarget(target);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        // The path starts from the position the tween starts at; each segment takes an equal share of
        // the progress. PathMode only orients look-ahead in DOTween, so it changes nothing here.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration,
            PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            Vector3[] waypoints = path == null ? new Vector3[0] : (Vector3[])path.Clone();
            Vector3[] points = null;
            // DOTween spaces a path's progress by its length so the speed stays even; this stub
            // gives every segment an equal share, however long it is.
            return DOTween.Create(duration, t =>
            {
                points = new Vector3[waypoints.Length + 1];
                points[0] = target.position;
                for (int i = 0; i < waypoints.Length; i++)
                {
                    points[i + 1] = t.isRelative ? points[0] + waypoints[i] : waypoints[i];
                }
            }, (t, p) => target.position = PathPoint(points, pathType, t.Eased(p))).SetTarget(target);
        }

        /// <summary>
        /// In this stub the body's position is set directly and there is no snapping flag;
        /// DOTween's version moves the body through MovePosition.
        /// </summary>
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
        {
            return DOTween.Make<Vector2>(() => target.position, x => target.position = x, endValue, duration,
                (a, b) => a + b, (a, b, e) => a + (b - a) * e).SetTarget(target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration).SetTarget(target);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static float PunchPeak(int i, int segments, float elasticity)
        {
            if (i <= 0 || i >= segments) return 0f;
            float size = 1f - (i - 1) / (float)(segments - 1);
            return i % 2 == 1 ? size : -size * elasticity;
        }

        // Fast takes the shortest way on each axis; the other modes turn by the full amount, the
        // axis-add modes adding the given angles to the start.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Vector3 start = Vector3.zero, end = endValue;
            return DOTween.Create(duration, t =>
            {
                start = local ? target.localEulerAngles : target.eulerAngles;
                end = t.isRelative || mode >= RotateMode.WorldAxisAdd ? start + endValue : endValue;
                if (mode == RotateMode.Fast)
                {
                    end = start + new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
                }
            }, (t, p) =>
            {
                Vector3 angles = start + (end - start) * t.Eased(p);
                if (local) target.localEulerAngles = angles;
                else target.eulerAngles = angles;
            }).SetTarget(target);
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) return d - 360f;
            return d < -180f ? d + 360f : d;
        }

        // Eased progress past 0..1 (OutBack) extrapolates the first or last segment.
        static Vector3 PathPoint(Vector3[] points, PathType pathType, float e)
        {
            int n = points.Length - 1;
            if (n == 0 || e == 0f) return points[0];
            if (e == 1f) return points[n];
            float x = e * n;
            int i = Math.Min(Math.Max((int)Math.Floor(x), 0), n - 1);
            float u = x - i;
            Vector3 p1 = points[i], p2 = points[i + 1];
            if (pathType == PathType.Linear) return p1 + (p2 - p1) * u;
            Vector3 p0 = points[Math.Max(i - 1, 0)], p3 = points[Math.Min(i + 2, n)];
            Vector3 c1 = p2 - p0;
            Vector3 c2 = p0 * 2f - p1 * 5f + p2 * 4f - p3;
            Vector3 c3 = p1 * 3f - p0 - p2 * 3f + p3;
            return p1 + (c1 * u + c2 * (u * u) + c3 * (u * u * u)) * 0.5f;
        }
    }
}
