// Stand-in for DOTween's shortcut and module extensions (Transform, RectTransform, UI and sprite tweens).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tweener To(object target, float duration, Func<Action<float>> setup)
        {
            return new Tweener(target, duration, setup);
        }

        internal static float L(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        internal static Vector3 L(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(L(a.x, b.x, p), L(a.y, b.y, p), L(a.z, b.z, p));
        }

        internal static Vector2 L(Vector2 a, Vector2 b, float p)
        {
            return new Vector2(L(a.x, b.x, p), L(a.y, b.y, p));
        }

        internal static Color L(Color a, Color b, float p)
        {
            return new Color(L(a.r, b.r, p), L(a.g, b.g, p), L(a.b, b.b, p), L(a.a, b.a, p));
        }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () =>
            {
                Vector3 s = t.position;
                return p => t.position = L(s, end, p);
            });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () =>
            {
                Vector3 s = t.localPosition;
                return p => t.localPosition = L(s, end, p);
            });
        }

        /// <summary>
        /// The snapping argument is ignored here, whereas DOTween uses it to round the tweened
        /// value to whole numbers.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false)
        {
            return To(t, duration, () =>
            {
                float s = t.localPosition.x;
                return p =>
                {
                    Vector3 v = t.localPosition;
                    v.x = L(s, end, p);
                    t.localPosition = v;
                };
            });
        }

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return To(t, duration, () =>
            {
                float s = t.localPosition.y;
                return p =>
                {
                    Vector3 v = t.localPosition;
                    v.y = L(s, end, p);
                    t.localPosition = v;
                };
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return To(t, duration, () =>
            {
                Vector3 s = t.localScale;
                return p => t.localScale = L(s, end, p);
            });
        }

        public static Tweener DOScale(this Transform t, float end, float duration)
        {
            return t.DOScale(new Vector3(end, end, end), duration);
        }

        public static Tweener DOScaleX(this Transform t, float end, float duration)
        {
            return To(t, duration, () =>
            {
                float s = t.localScale.x;
                return p =>
                {
                    Vector3 v = t.localScale;
                    v.x = L(s, end, p);
                    t.localScale = v;
                };
            });
        }

        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return To(t, duration, () =>
            {
                float s = t.localScale.y;
                return p =>
                {
                    Vector3 v = t.localScale;
                    v.y = L(s, end, p);
                    t.localScale = v;
                };
            });
        }

        // Fast takes the short way round on each axis; FastBeyond360 goes straight to the given angles.
        static Vector3 RotateEnd(Vector3 s, Vector3 e, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360)
            {
                return e;
            }
            return new Vector3(s.x + Delta(s.x, e.x), s.y + Delta(s.y, e.y), s.z + Delta(s.z, e.z));
        }

        static float Delta(float a, float b)
        {
            float d = (b - a) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(t, duration, () =>
            {
                Vector3 s = t.eulerAngles;
                Vector3 e = RotateEnd(s, end, mode);
                return p => t.eulerAngles = L(s, e, p);
            });
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            return To(t, duration, () =>
            {
                Vector3 s = t.localEulerAngles;
                Vector3 e = RotateEnd(s, end, mode);
                return p => t.localEulerAngles = L(s, e, p);
            });
        }

        // Hops along a straight line to `end`; each jump is a parabola `jumpPower` high.
        public static Sequence DOLocalJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration)
        {
            Tweener jump = To(t, duration, () =>
            {
                Vector3 s = t.localPosition;
                return p =>
                {
                    float f = p * numJumps % 1f;
                    Vector3 v = L(s, end, p);
                    v.y += 4 * jumpPower * f * (1 - f);
                    t.localPosition = v;
                };
            }).SetEase(Ease.Linear);
            return DOTween.Sequence().Append(jump).SetTarget(t);
        }

        // A deterministic wobble of `vibrato` swings a second, back to the start value at the end.
        static Tweener Shake(Transform t, bool scale, float duration, float strength, int vibrato, bool fadeOut)
        {
            return To(t, duration, () =>
            {
                Vector3 s = scale ? t.localScale : t.localPosition;
                return p =>
                {
                    float k = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1);
                    float a = p * duration * vibrato * 2 * MathF.PI;
                    Vector3 v = new Vector3(s.x + k * MathF.Sin(a), s.y + k * MathF.Sin(a * 1.3f), s.z);
                    if (scale)
                    {
                        t.localScale = v;
                    }
                    else
                    {
                        t.localPosition = v;
                    }
                };
            }).SetEase(Ease.Linear);
        }

        /// <summary>
        /// The randomness argument is ignored and the motion is always the fixed sine wobble of
        /// Shake, whereas DOTween uses randomness to vary the shake direction at random.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            return Shake(t, true, duration, strength, vibrato, fadeOut);
        }

        /// <summary>
        /// The randomness and snapping arguments are ignored here, whereas DOTween uses them to
        /// vary the shake direction at random and to round the values to whole numbers.
        /// </summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            return Shake(t, false, duration, strength, vibrato, fadeOut);
        }

        /// <summary>
        /// The complete argument is ignored, so matching tweens always stop where they stand,
        /// whereas DOTween with complete set to true first sends them to their end values and fires
        /// their OnComplete.
        /// </summary>
        public static int DOKill(this Component c, bool complete = false)
        {
            return DOTween.KillWhere(t => ReferenceEquals(t.target, c));
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration)
        {
            return ShortcutExtensions.To(t, duration, () =>
            {
                Vector2 s = t.anchoredPosition;
                return p => t.anchoredPosition = ShortcutExtensions.L(s, end, p);
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration)
        {
            return ShortcutExtensions.To(t, duration, () =>
            {
                float s = t.anchoredPosition.x;
                return p =>
                {
                    Vector2 v = t.anchoredPosition;
                    v.x = ShortcutExtensions.L(s, end, p);
                    t.anchoredPosition = v;
                };
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
        {
            return ShortcutExtensions.To(t, duration, () =>
            {
                float s = t.anchoredPosition.y;
                return p =>
                {
                    Vector2 v = t.anchoredPosition;
                    v.y = ShortcutExtensions.L(s, end, p);
                    t.anchoredPosition = v;
                };
            });
        }

        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            return ShortcutExtensions.To(g, duration, () =>
            {
                float s = g.color.a;
                return p =>
                {
                    Color c = g.color;
                    c.a = ShortcutExtensions.L(s, end, p);
                    g.color = c;
                };
            });
        }

        // Types `end` in over the old text: the first n characters of `end`, then what is left of the old text.
        public static Tweener DOText(this Text text, string end, float duration)
        {
            return ShortcutExtensions.To(text, duration, () =>
            {
                string s = text.text ?? "";
                return p =>
                {
                    int n = Math.Clamp((int)MathF.Round(end.Length * p), 0, end.Length);
                    text.text = end.Substring(0, n) + (n < s.Length ? s.Substring(n) : "");
                };
            });
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer r, float end, float duration)
        {
            return ShortcutExtensions.To(r, duration, () =>
            {
                float s = r.color.a;
                return p =>
                {
                    Color c = r.color;
                    c.a = ShortcutExtensions.L(s, end, p);
                    r.color = c;
                };
            });
        }

        public static Tweener DOColor(this SpriteRenderer r, Color end, float duration)
        {
            return ShortcutExtensions.To(r, duration, () =>
            {
                Color s = r.color;
                return p => r.color = ShortcutExtensions.L(s, end, p);
            });
        }
    }
}
