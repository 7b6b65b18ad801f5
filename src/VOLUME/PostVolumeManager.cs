/*
 * Plays timed post-processing effects on the Volume component of this GameObject and then puts the
 * earlier look back. SetVolume saves the Volume's current profile and enabled state, swaps in the
 * serialized empty profile, and starts one coroutine per VolumeParm. Each coroutine edits one URP
 * override on that profile, either ramping it up and down over ChangeWait or holding KeepValue for
 * KeepWait, and then resets it. A last FinishedVolume coroutine waits for the longest of those
 * times and restores either the saved profile or the battle profile. _activeRuns is the shared
 * state that stops overlapping runs from overwriting the saved backup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using COMDATA;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace VOLUME
{
    /// <summary>
    /// Needs a Volume component on the same GameObject. Every method reads it through
    /// GetComponent&lt;Volume&gt;() instead of caching it.
    /// </summary>
    public class PostVolumeManager : MonoBehaviour
    {
        /// <summary>
        /// Profile put on the Volume at the start of each SetVolume run. The Change and Keep
        /// coroutines switch its overrides on and back off, so the same asset is reused from run to
        /// run.
        /// </summary>
        [SerializeField] VolumeProfile enptyProcessProfile;

        /// <summary>
        /// バトルから帰ってきたときバックアップしていたのを戻す
        /// </summary>
        VolumeProfile _backUpProcessProfile;
        /// <summary>
        /// Enabled state of the Volume at backup time. It is restored together with the profile on
        /// the non-battle path of FinishedVolume.
        /// </summary>
        bool _backUpProcessProfileEnableFlg;
        /// <summary>
        /// Number of SetVolume runs whose FinishedVolume has not run yet. The backup is only taken
        /// when this is 0.
        /// </summary>
        int _activeRuns;

        /// <summary>
        /// Setting the count back to zero means the next SetVolume after re-enabling takes a fresh
        /// backup.
        /// </summary>
        private void OnDisable()
        {
            // Disabling stops the coroutines, so no pending FinishedVolume will count down.
            _activeRuns = 0;
        }
        /// <summary>
        /// Starts one effect coroutine per entry of volumeParms and one FinishedVolume, and battle
        /// selects what FinishedVolume restores. Entries are handled in list order. Each coroutine
        /// runs at once up to its first yield, so it reads postProcessVolume.profile as it is at
        /// the moment it is started.
        /// </summary>
        public void SetVolume(List<VolumeParm> volumeParms, bool battle = false)
        {
            // An empty list returns before the backup and the counter are touched, so no
            // FinishedVolume is queued and the Volume keeps its current profile and enabled state.
            if (volumeParms.Count == 0)
            {
                return;
            }


            //現在のプロファイルとしてバックアップをとる
            // The backup is taken from whatever profile is on the Volume now, unless a previous
            // run's effects are still playing, in which case that run's backup is kept.
            if (_activeRuns == 0)
            {
                // This must come before the profile is swapped below; otherwise the backup would
                // hold the empty profile instead of the screen's own profile.
                _backUpProcessProfile = this.gameObject.GetComponent<Volume>().profile;
                _backUpProcessProfileEnableFlg = this.gameObject.GetComponent<Volume>().enabled;
            }
            // Counted once per call, not once per coroutine. The matching decrement is in
            // FinishedVolume.
            _activeRuns++;

            Volume volume = GetComponent<Volume>();
            // Enabled even if it was off, because the effects need an active Volume. The saved
            // flag turns it back off later when it was off before.
            volume.enabled = true;
            volume.profile = enptyProcessProfile;
            // timeSet ends as the largest KeepWait or ChangeWait over all entries. Example: one
            // entry with ChangeWait 2 and another with KeepWait 3 give 3, so FinishedVolume waits
            // 3 seconds.
            float timeSet = 0;
            foreach (var parm in volumeParms)
            {
                // An eVOLUME value with no case here starts no coroutine, but its waits still
                // count toward timeSet below.
                switch (parm.eVOLUME)
                {
                    case VolumeParm.EVOLUME.E_CHANGE_BLOOM:
                        StartCoroutine(CoChangeBloom(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_CHROMATICABERRATION:
                        StartCoroutine(CoChangeChromaticAberration(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_DEPTHOFFIELD:
                        StartCoroutine(CoChangeDepthOfField(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_FILMGRAIN:
                        StartCoroutine(CoChangeFilmGrain(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_LENSDISTORTION:
                        StartCoroutine(CoChangeLensDistortion(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_MOTIONBLUR:
                        StartCoroutine(CoChangeMotionBlur(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_PANINIPROJECTION:
                        StartCoroutine(CoChangePaniniProjection(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_CHANGE_VIGNETTE:
                        StartCoroutine(CoChangeVignette(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_BLOOM:
                        StartCoroutine(CoKeepBloom(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_CHROMATICABERRATION:
                        StartCoroutine(CoKeepChromaticAberration(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_DEPTHOFFIELD:
                        StartCoroutine(CoKeepDepthOfField(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_FILMGRAIN:
                        StartCoroutine(CoKeepFilmGrain(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_LENSDISTORTION:
                        StartCoroutine(CoKeepLensDistortion(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_MOTIONBLUR:
                        StartCoroutine(CoKeepMotionBlur(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_PANINIPROJECTION:
                        StartCoroutine(CoKeepPaniniProjection(volume, parm));
                        break;
                    case VolumeParm.EVOLUME.E_KEEP_VIGNETTE:
                        StartCoroutine(CoKeepVignette(volume, parm));
                        break;
                    // This coroutine replaces the Volume's whole profile. Effects listed after it
                    // in volumeParms fetch their components from the custom profile, while effects
                    // listed before it keep editing the empty profile they already hold.
                    case VolumeParm.EVOLUME.E_KEEP_CUSTOMPROFILE:
                        StartCoroutine(CoKeepCustomProfile(volume, parm));
                        break;
                }
                // Both waits are checked for every entry whatever its type, so a Keep entry's
                // ChangeWait still counts.
                if (timeSet < parm.KeepWait)
                {
                    timeSet = parm.KeepWait;
                }
                if (timeSet < parm.ChangeWait)
                {
                    timeSet = parm.ChangeWait;
                }
            }
            // FinishedVolume gets the longest wait of this call, so the restore comes after the
            // timings of the effects started here.
            StartCoroutine(FinishedVolume(timeSet, battle));
        }

        /// <summary>
        /// Ends one SetVolume run. After wait seconds it lowers _activeRuns, turns the Volume off,
        /// and then puts back a profile. The restore happens on each call; _activeRuns only decides
        /// whether the next SetVolume takes a new backup.
        /// </summary>
        public IEnumerator FinishedVolume(float wait, bool battle)
        {
            yield return new WaitForSeconds(wait);
            // The guard keeps the count at zero or above.
            if (_activeRuns > 0)
            {
                _activeRuns--;
            }
            // Turned off first so that the non-battle branch can leave it off when the saved flag
            // was false.
            GetComponent<Volume>().enabled = false;

            //各画面に設定されているVolumeの設定に戻す
            if (battle)
            {
                // Battle runs ignore the backup and end on the battle profile from GameManager,
                // with the Volume enabled.
                this.gameObject.GetComponent<Volume>().profile = GameManager.Ins.systemVariableMaster.ScreenBattle.BattleProfile;
                this.gameObject.GetComponent<Volume>().enabled = true;
            }
            else
            {
                // Puts back the profile and enabled flag taken by the SetVolume call that found
                // _activeRuns at zero.
                this.gameObject.GetComponent<Volume>().profile = _backUpProcessProfile;
                this.gameObject.GetComponent<Volume>().enabled = _backUpProcessProfileEnableFlg;
            }
        }


        /// <summary>
        /// Turns the DepthOfField override of the Volume's current profile on or off. The default
        /// flg of false switches it off.
        /// </summary>
        public void SetDepth(bool flg = false)
        {
            DepthOfField depthOfField;
            GetComponent<Volume>().profile.TryGet(out depthOfField);
            depthOfField.active = flg;
        }

        /// <summary>
        /// Coroutine for callers to start. It sets chromatic aberration intensity on the current
        /// profile to value, waits wait seconds, and then sets it to 0.15. That is the same base
        /// value InitBattleVolume uses, not the value the profile held before.
        /// </summary>
        public IEnumerator SetSpecialVolume(float wait = 1f, float value = 1f)
        {
            ChromaticAberration chrom;
            GetComponent<Volume>().profile.TryGet(out chrom);

            float bk = 0.15f;
            chrom.intensity.value = value;

            yield return new WaitForSeconds(wait);
            chrom.intensity.value = bk;
        }

        /// <summary>
        /// Shared by all Change coroutines: _changeLoop steps up and _changeLoop steps down, each
        /// moving the value by _intensityValue, so the two ramps cancel and end at 0.
        /// _thresholdValue is the bloom threshold in both bloom coroutines.
        /// </summary>
        int _changeLoop = 10;
        float _intensityValue = 0.1f;
        float _thresholdValue = 0.1f;

        /// <summary>
        /// Sets chromatic aberration of the current profile to 0.15, the same base value
        /// SetSpecialVolume returns to.
        /// </summary>
        public void InitBattleVolume()
        {
            ChromaticAberration CA;
            GetComponent<Volume>().profile.TryGet(out CA);
            CA.intensity.value = 0.15f;
        }
        /// <summary>
        /// Ramp pattern shared by the Change coroutines: enable the override, start at 0, step up
        /// _changeLoop times, step down _changeLoop times, then reset and deactivate. Each wait is
        /// ChangeWait divided by _changeLoop and by 2, which is one share for each of the 2 ×
        /// _changeLoop steps.
        /// </summary>
        IEnumerator CoChangeBloom(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            Bloom bloom;
            postProcessVolume.profile.TryGet<Bloom>(out bloom);
            // SetAllOverridesTo(true) marks every Bloom parameter as overridden, so the tint,
            // intensity and threshold set here take effect on the profile.
            bloom.SetAllOverridesTo(true);
            bloom.active = true;
            bloom.tint.value = volumeParm.VolumeColor;
            bloom.intensity.value = 0;

            bloom.threshold.value = _thresholdValue;
            // One WaitForSeconds object is reused for all the yields of both ramps.
            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                // The null check is repeated after each yield, because the component reference is
                // held across frames.
                if (bloom != null)
                {
                    bloom.intensity.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (bloom != null)
                {
                    bloom.intensity.value -= _intensityValue;
                }
            }

            //値をもとに戻す
            bloom.intensity.value = 0;
            // Tint, overrides and active are all reset so the empty profile carries no bloom into
            // the next run.
            bloom.tint.value = new Color(255, 255, 255);
            bloom.SetAllOverridesTo(false);
            bloom.active = false;

            // SetVolume starts these coroutines without a callback, so callback is null on that
            // path.
            if (callback != null)
            {
                callback();
            }
        }



        /// <summary>
        /// Same ramp as CoChangeBloom, applied to chromatic aberration intensity with no tint or
        /// threshold.
        /// </summary>
        IEnumerator CoChangeChromaticAberration(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            ChromaticAberration chromaticAberration;
            postProcessVolume.profile.TryGet<ChromaticAberration>(out chromaticAberration);
            chromaticAberration.SetAllOverridesTo(true);
            chromaticAberration.active = true;
            chromaticAberration.intensity.value = 0;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (chromaticAberration != null)
                {
                    chromaticAberration.intensity.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (chromaticAberration != null)
                {
                    chromaticAberration.intensity.value -= _intensityValue;
                }
            }
            chromaticAberration.active = false;
            chromaticAberration.SetAllOverridesTo(false);
            chromaticAberration.intensity.value = 0;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Same ramp timing, but on focal length, with a step size that comes from the parameter's
        /// range instead of _intensityValue.
        /// </summary>
        private IEnumerator CoChangeDepthOfField(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            DepthOfField depthOfField;
            postProcessVolume.profile.TryGet<DepthOfField>(out depthOfField);
            // Set to Bokeh because focalLength is a Bokeh-mode setting. It is set back to Off at
            // the end.
            depthOfField.mode.value = DepthOfFieldMode.Bokeh;
            depthOfField.SetAllOverridesTo(true);
            depthOfField.active = true;
            depthOfField.focalLength.value = 0;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (depthOfField != null)
                {
                    // The step is focalLength.max / ChangeWait, so the peak after _changeLoop
                    // steps is _changeLoop × max / ChangeWait. With ChangeWait 10 and _changeLoop
                    // 10 the peak equals max; with ChangeWait 20 it reaches half of max.
                    depthOfField.focalLength.value += (depthOfField.focalLength.max / volumeParm.ChangeWait);
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (depthOfField != null)
                {
                    depthOfField.focalLength.value -= (depthOfField.focalLength.max / volumeParm.ChangeWait);
                }
            }
            depthOfField.focalLength.value = 0;
            depthOfField.mode.value = DepthOfFieldMode.Off;
            depthOfField.SetAllOverridesTo(false);
            depthOfField.active = false;
            if (callback != null)
            {
                callback();
            }
        }


        /// <summary>
        /// Ramps film grain intensity using the shared steps. The grain type is Large01 while the
        /// effect runs.
        /// </summary>
        private IEnumerator CoChangeFilmGrain(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            FilmGrain grain;
            postProcessVolume.profile.TryGet<FilmGrain>(out grain);
            grain.type.value = FilmGrainLookup.Large01;
            grain.active = true;
            // Only intensity is marked as overridden here, unlike Bloom, where every parameter is.
            grain.intensity.overrideState = true;
            grain.intensity.value = 0;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (grain != null)
                {
                    grain.intensity.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (grain != null)
                {
                    grain.intensity.value -= _intensityValue;
                }
            }

            // The type is set to Thin1 at the end, not to the type the profile had before the run.
            grain.type.value = FilmGrainLookup.Thin1;
            grain.intensity.value = 0;
            grain.intensity.overrideState = false;
            grain.active = false;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Uses steps of 0.1, so the peak is 10 × 0.1 = 1.0 before the ramp back down.
        /// </summary>
        private IEnumerator CoChangeLensDistortion(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            LensDistortion lensDistortion;
            postProcessVolume.profile.TryGet<LensDistortion>(out lensDistortion);
            lensDistortion.active = true;
            lensDistortion.intensity.overrideState = true;
            lensDistortion.intensity.value = 0;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (lensDistortion != null)
                {
                    lensDistortion.intensity.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (lensDistortion != null)
                {
                    lensDistortion.intensity.value -= _intensityValue;
                }
            }

            lensDistortion.intensity.value = 0;
            lensDistortion.intensity.overrideState = false;
            lensDistortion.active = false;

            if (callback != null)
            {
                callback();
            }
        }
        /// <summary>
        /// Same ramp on MotionBlur intensity, marking only that one parameter as overridden.
        /// </summary>
        private IEnumerator CoChangeMotionBlur(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            MotionBlur motionBlur;
            postProcessVolume.profile.TryGet<MotionBlur>(out motionBlur);
            motionBlur.active = true;
            motionBlur.intensity.overrideState = true;
            motionBlur.intensity.value = 0;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (motionBlur != null)
                {
                    motionBlur.intensity.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (motionBlur != null)
                {
                    motionBlur.intensity.value -= _intensityValue;
                }
            }

            motionBlur.intensity.value = 0f;
            motionBlur.intensity.overrideState = false;
            motionBlur.active = false;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Ramps Panini distance instead of an intensity, with the same _intensityValue steps and
        /// the same return to 0.
        /// </summary>
        private IEnumerator CoChangePaniniProjection(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            PaniniProjection panini;
            postProcessVolume.profile.TryGet<PaniniProjection>(out panini);
            panini.active = true;
            panini.distance.overrideState = true;
            panini.distance.value = 0;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (panini != null)
                {
                    panini.distance.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (panini != null)
                {
                    panini.distance.value -= _intensityValue;
                }
            }

            panini.distance.value = 0;
            panini.distance.overrideState = false;
            panini.active = false;
            if (callback != null)
            {
                callback();
            }
        }


        /// <summary>
        /// Ramps vignette intensity like the other effects. The vignette color comes from
        /// VolumeColor for the duration of the ramp.
        /// </summary>
        private IEnumerator CoChangeVignette(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            Vignette vignette;
            postProcessVolume.profile.TryGet<Vignette>(out vignette);
            vignette.active = true;
            vignette.intensity.overrideState = true;
            vignette.intensity.value = 0;
            vignette.color.value = volumeParm.VolumeColor;

            var waitmin = new WaitForSeconds(volumeParm.ChangeWait / _changeLoop / 2);

            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (vignette != null)
                {
                    vignette.intensity.value += _intensityValue;
                }
            }
            for (int i = 0; i < _changeLoop; i++)
            {
                yield return waitmin;
                if (vignette != null)
                {
                    vignette.intensity.value -= _intensityValue;
                }
            }
            vignette.intensity.value = 0;
            // Color, override and active are reset together so the empty profile holds no vignette
            // for the next run.
            vignette.color.value = new Color(255, 255, 255);
            vignette.intensity.overrideState = false;
            vignette.active = false;

            if (callback != null)
            {
                callback();
            }
        }

        //常時継続
        private IEnumerator CoKeepBloom(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            // Keep pattern: write KeepValue at once, hold it through a single wait of KeepWait
            // seconds, then reset the same way as the matching Change coroutine. Example:
            // KeepValue 0.5 and KeepWait 3 hold bloom intensity at 0.5 for 3 seconds.
            Bloom bloom;
            postProcessVolume.profile.TryGet<Bloom>(out bloom);
            bloom.SetAllOverridesTo(true);
            bloom.active = true;
            bloom.threshold.value = _thresholdValue;
            bloom.tint.value = volumeParm.VolumeColor;
            bloom.intensity.value = volumeParm.KeepValue;
            yield return new WaitForSeconds(volumeParm.KeepWait);
            //値をもとに戻す
            bloom.intensity.value = 0;
            bloom.tint.value = new Color(255, 255, 255);
            bloom.SetAllOverridesTo(false);
            bloom.active = false;

            if (callback != null)
            {
                callback();
            }
        }
        /// <summary>
        /// Holds chromatic aberration intensity at KeepValue for KeepWait seconds, then deactivates
        /// it and sets it back to 0.
        /// </summary>
        private IEnumerator CoKeepChromaticAberration(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            ChromaticAberration chromaticAberration;
            postProcessVolume.profile.TryGet<ChromaticAberration>(out chromaticAberration);
            chromaticAberration.SetAllOverridesTo(true);
            chromaticAberration.active = true;
            chromaticAberration.intensity.value = volumeParm.KeepValue;
            yield return new WaitForSeconds(volumeParm.KeepWait);
            chromaticAberration.active = false;
            chromaticAberration.SetAllOverridesTo(false);
            chromaticAberration.intensity.value = 0;

            if (callback != null)
            {
                callback();
            }
        }
        /// <summary>
        /// Holds a Bokeh depth of field for KeepWait seconds and then switches the mode back to
        /// Off.
        /// </summary>
        private IEnumerator CoKeepDepthOfField(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            DepthOfField depthOfField;
            postProcessVolume.profile.TryGet<DepthOfField>(out depthOfField);
            depthOfField.mode.value = DepthOfFieldMode.Bokeh;
            depthOfField.SetAllOverridesTo(true);
            depthOfField.active = true;
            // Here KeepValue is used as the focal length itself, not as an intensity, so its scale
            // differs from the other Keep entries.
            depthOfField.focalLength.value = volumeParm.KeepValue;

            yield return new WaitForSeconds(volumeParm.KeepWait);
            depthOfField.focalLength.value = 0;
            depthOfField.mode.value = DepthOfFieldMode.Off;
            depthOfField.SetAllOverridesTo(false);
            depthOfField.active = false;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Holds Large01 grain at KeepValue intensity for KeepWait seconds, then switches to Thin1
        /// at zero intensity.
        /// </summary>
        private IEnumerator CoKeepFilmGrain(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            FilmGrain grain;
            postProcessVolume.profile.TryGet<FilmGrain>(out grain);
            grain.type.value = FilmGrainLookup.Large01;
            grain.active = true;
            grain.intensity.overrideState = true;
            grain.intensity.value = volumeParm.KeepValue;

            yield return new WaitForSeconds(volumeParm.KeepWait);

            grain.type.value = FilmGrainLookup.Thin1;
            grain.intensity.value = 0;
            grain.intensity.overrideState = false;
            grain.active = false;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Holds lens distortion intensity at KeepValue for KeepWait seconds. Only the intensity
        /// override is switched on and off.
        /// </summary>
        private IEnumerator CoKeepLensDistortion(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            LensDistortion lensDistortion;
            postProcessVolume.profile.TryGet<LensDistortion>(out lensDistortion);
            lensDistortion.active = true;
            lensDistortion.intensity.overrideState = true;
            lensDistortion.intensity.value = volumeParm.KeepValue;
            yield return new WaitForSeconds(volumeParm.KeepWait);
            lensDistortion.intensity.value = 0;
            lensDistortion.intensity.overrideState = false;
            lensDistortion.active = false;

            if (callback != null)
            {
                callback();
            }
        }
        /// <summary>
        /// Holds motion blur intensity at KeepValue for KeepWait seconds, then clears the value and
        /// its override.
        /// </summary>
        private IEnumerator CoKeepMotionBlur(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            MotionBlur motionBlur;
            postProcessVolume.profile.TryGet<MotionBlur>(out motionBlur);
            motionBlur.active = true;
            motionBlur.intensity.overrideState = true;
            motionBlur.intensity.value = volumeParm.KeepValue;
            yield return new WaitForSeconds(volumeParm.KeepWait);
            motionBlur.intensity.value = 0f;
            motionBlur.intensity.overrideState = false;
            motionBlur.active = false;
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// KeepValue is written to Panini distance rather than to an intensity, and is held for
        /// KeepWait seconds.
        /// </summary>
        private IEnumerator CoKeepPaniniProjection(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            PaniniProjection panini;
            postProcessVolume.profile.TryGet<PaniniProjection>(out panini);
            panini.active = true;
            panini.distance.overrideState = true;
            panini.distance.value = volumeParm.KeepValue;
            yield return new WaitForSeconds(volumeParm.KeepWait);
            panini.distance.value = 0;
            panini.distance.overrideState = false;
            panini.active = false;
            if (callback != null)
            {
                callback();
            }
        }


        /// <summary>
        /// Holds vignette intensity at KeepValue and color at VolumeColor for KeepWait seconds
        /// before both are reset.
        /// </summary>
        private IEnumerator CoKeepVignette(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            Vignette vignette;
            postProcessVolume.profile.TryGet<Vignette>(out vignette);
            vignette.active = true;
            vignette.intensity.overrideState = true;
            vignette.intensity.value = volumeParm.KeepValue;
            vignette.color.value = volumeParm.VolumeColor;
            yield return new WaitForSeconds(volumeParm.KeepWait);
            vignette.intensity.value = 0;
            vignette.color.value = new Color(255, 255, 255);
            vignette.intensity.overrideState = false;
            vignette.active = false;

            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Replaces the Volume's profile with CustomProfile and does not undo this itself. Because
        /// timeSet is at least this entry's KeepWait, FinishedVolume replaces the profile again no
        /// earlier than this wait ends, with the backup or the battle profile.
        /// </summary>
        private IEnumerator CoKeepCustomProfile(Volume postProcessVolume, VolumeParm volumeParm, Action callback = null)
        {
            postProcessVolume.profile = volumeParm.CustomProfile;

            yield return new WaitForSeconds(volumeParm.KeepWait);

            if (callback != null)
            {
                callback();
            }
        }


    }
}
