/*
 * Provides frame-stepped screen effects built on the Standard Assets image-effect components, plus
 * small data types used by gameSystem. Each ImageEffect subclass is handed its component through
 * the effect property, then Init reads mode, target and step count from an int array and works out
 * a per-step increment. Effects are kept in the static _list, and each Draw call advances every
 * listed effect by one step and drops those that have finished. Twirl, Vortex, Bloom and Vignette
 * ramp a single component value linearly to the target, while SepiaTone only switches its
 * component on or off.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class gameSystem {

    delegate void Delegate(GameLib app);	// 各画面状態毎の処理関数型

    /// <summary>
    /// Groups the direction-key state described field by field below.
    /// </summary>
    public class KATAMUKI_KEY
    {
        public gameSystem.KATAMUKI _katamuki_key_pos = new gameSystem.KATAMUKI();
        public gameSystem.KATAMUKI _katamuki_key_pos_old = new gameSystem.KATAMUKI();
        public gameSystem.KATAMUKI _katamuki_key_move_spd = new gameSystem.KATAMUKI();
        public long _katamuki_key = 0;
        public int _key_asobix = 0;			// 向きキー遊び角度Ｘ
        public int _key_asobiy = 0;			// 向きキー遊び角度Ｙ
        public short base_degx = 0;			// 向きキー基準ベースＸ
        public short base_degy = 0;			// 向きキー基準ベースＹ
        public short base_degz = 0;			// 向きキー基準ベースZ
        public short nor_degx = 0;			// 向きキー基準値Ｘ
        public short nor_degy = 0;			// 向きキー基準値Ｙ
        public short nor_degz = 0;			// 向きキー基準値Ｚ
        public short now_degx = 0;			// 向きキー値Ｘ
        public short now_degy = 0;			// 向きキー値Ｙ
        public short now_degz = 0;			// 向きキー値Ｚ
        public short mv_degx = 0;			// 向きキー移動値Ｘ
        public short mv_degy = 0;			// 向きキー移動値Ｙ
        public short mv_degz = 0;			// 向きキー移動値Ｚ
        public short spd_degx = 0;			// 向きキー移動加算値Ｘ
        public short spd_degy = 0;			// 向きキー移動加算値Ｙ
        public short spd_degz = 0;			// 向きキー移動加算値Ｚ
        public short _katamuki_power_right_left = 0;		// 向きキー押し度合い（ 数字が大きいほど角度が変化する。 -3600 <= _ <= 3600 ）
        public short _katamuki_power_up_down = 0;			// 向きキー押し度合い（ 数字が大きいほど角度が変化する。 -3600 <= _ <= 3600 ）
    }


    public class ImageEffect
    {
        /// <summary>
        /// Shared by every effect type; entries stay until Draw or ResetImageEfeList removes them.
        /// </summary>
        public static List<ImageEffect> _list = new List<ImageEffect>();

        protected int mode;
        protected int cnt, time;
        protected float value;
        protected float param;

        public bool endFlag { get; set; }

        public ImageEffect()
        {
        }

        /// <summary>
        /// num[0] is the mode, where nonzero enables the component, num[1] is the target value and
        /// num[2] is the number of Run steps, so the array needs at least three entries.
        /// </summary>
        public virtual void Init(int[] num)
        {
            mode = num[0];
            param = num[1];
            time = num[2];
            cnt = 0;
            endFlag = false;
        }

        public virtual void Run()
        {
        }

        /// <summary>
        /// Runs one step per call, so an effect's duration is counted in Draw calls, not seconds.
        /// </summary>
        public static void Draw()
        {
            if (_list.Count == 0)
            {
                return;
            }

            bool flag = false;
            foreach (ImageEffect eff in _list)
            {
                eff.Run();
                // Removal waits until after the loop because changing a List during foreach
                // throws.
                flag = flag || eff.endFlag;
            }

            if (flag)
            {
                Remove();
            }
        }

        public static void Remove()
        {
            // Walking backward keeps RemoveAt from shifting entries not yet visited.
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                if (_list[i].endFlag)
                {
                    _list.RemoveAt(i);
                }
            }
        }

        public static void ResetImageEfeList()
        {
            for (int i = _list.Count - 1; i >= 0; i--)
            {
                _list.RemoveAt(i);
            }
        }
    }


    public class Twirl : ImageEffect
    {
        public UnityStandardAssets.ImageEffects.Twirl effect {get; set;}

        public Twirl()
        {
        }

        public override void Init(int[] num)
        {
            base.Init(num);
            // The effect property must be set before Init, which reads the component's current
            // angle.
            effect.enabled = (mode != 0);
            // Per-step increment: angle 0, param 90 and time 30 give 3 degrees per Run; a time of
            // 0 makes the first Run snap to param.
            value = (param - effect.angle) / time;
        }

        public override void Run()
        {
            // After time increments, the next Run sets param exactly, removing float drift, so an
            // effect finishes on Run number time + 1.
            if (cnt >= time)
            {
                endFlag = true;
                effect.angle = param;
                if (param == 0)
                {
                    // A target of 0 also switches the component off.
                    effect.enabled = false;
                }
            }
            else
            {
                effect.angle += value;
                cnt++;
            }
        }
    }


    public class Bloom : ImageEffect
    {
        public UnityStandardAssets.ImageEffects.Bloom effect {get; set;}

        public Bloom()
        {
        }

        public override void Init(int[] num)
        {
            base.Init(num);
            // The integer input is in hundredths, so 150 becomes an intensity of 1.5.
            param /= 100;
            effect.enabled = (mode != 0);
            value = (param - effect.bloomIntensity) / time;
        }

        public override void Run()
        {
            if (cnt >= time)
            {
                endFlag = true;
                effect.bloomIntensity = param;
                if (param == 0)
                {
                    effect.enabled = false;
                }
            }
            else
            {
                effect.bloomIntensity += value;
                cnt++;
            }
        }
    }


    public class SepiaTone : ImageEffect
    {
        public UnityStandardAssets.ImageEffects.SepiaTone effect {get; set;}

        public SepiaTone()
        {
        }

        public override void Init(int[] num)
        {
            // Skips base.Init, so only num[0] is read; the effect is marked finished at once, and
            // the next Draw removes it after the empty base Run.
            mode = num[0];
            effect.enabled = (mode != 0);
            endFlag = true;
        }
    }


    public class Vignette : ImageEffect
    {
        public UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration effect {get; set;}

        public Vignette()
        {
        }

        public override void Init(int[] num)
        {
            base.Init(num);
            // Intensity is given in hundredths, as in Bloom.
            param /= 100;
            effect.enabled = (mode != 0);
            value = (param - effect.intensity) / time;
        }

        public override void Run()
        {
            if (cnt >= time)
            {
                endFlag = true;
                effect.intensity = param;
                if (param == 0)
                {
                    effect.enabled = false;
                }
            }
            else
            {
                effect.intensity += value;
                cnt++;
            }
        }
    }


    public class Vortex : ImageEffect
    {
        public UnityStandardAssets.ImageEffects.Vortex effect {get; set;}

        public Vortex()
        {
        }

        public override void Init(int[] num)
        {
            base.Init(num);
            effect.enabled = (mode != 0);
            value = (param - effect.angle) / time;
        }

        public override void Run()
        {
            if (cnt >= time)
            {
                endFlag = true;
                effect.angle = param;
                if (param == 0)
                {
                    effect.enabled = false;
                }
            }
            else
            {
                effect.angle += value;
                cnt++;
            }
        }
    }


    /// <summary>
    /// Pairs an image index with any number of strings.
    /// </summary>
    public class MenuChartData
    {
		public int Image;
		public string[] str;
		public MenuChartData(int img, params string[] str)
		{
			this.Image = img;
			this.str = str;
        }
    }
}
