using System;
using System.Collections;

using UnityEngine;

namespace BRAROTIA.Audio.Demo {

    /// <summary>
/// Scenario programm for testing the mixing of sound engine
/// </summary>
    internal class AudioDemoSamplerSenario {
        // (currently based on sampler sample version)
        private SamplerUnit _sampler;

        public AudioDemoSamplerSenario(SamplerUnit sampler) {
            this._sampler = sampler;
        }

        public void Start(MonoBehaviour monoBehaviour) {
            monoBehaviour.StartCoroutine(this.Routine());
        }

        IEnumerator Routine() {
            bool locked = true;
            int lockedCountDown = 0;
            //we define two static function for waiting one or multiple sound effects
            Action<string> wait = (string samplerId) => {
                locked = false;
            };
            Action<string> waitMultiple = (string samplerId) => {
                lockedCountDown--;
            };

            //some time
            WaitForSeconds waitSallTime = new WaitForSeconds(.3f);

            //play one check sample
            //is simultaneous sample playback compatible?
            //is playing the same sample not restarting the sound

            //***
            //SCENARIO 1 => play/check same sample very rapidly (with yield at relevant points)
            //***
            //load  samples

            var config = new SamplerConfiguration();
            config.AddInternal("select", "SamplesBRAROTIA/licorne_select_1");
            config.AddInternal("checkP", "SamplesBRAROTIA/checkpoint_1");
            this._sampler.Load(config, (LoadingResult result) => { locked = false; });
            yield return new WaitWhile(() => locked);

            //now we wait for final sound of sampler to simplify test lisibility
            this._sampler.SampleStopped += wait;
            locked = true;
            this._sampler.Start("select");
            yield return new WaitWhile(() => locked);
            locked = true;
            this._sampler.Start("checkP");
            yield return new WaitWhile(() => locked);
            this._sampler.SampleStopped -= wait;


            //then we play both simultaneously and wait until they end
            lockedCountDown = 2;
            this._sampler.SampleStopped += waitMultiple;
            this._sampler.Start("select");
            this._sampler.Start("checkP");
            yield return new WaitWhile(() => lockedCountDown > 0);
            this._sampler.SampleStopped -= waitMultiple;

            //then we play rapidly without wait between yield
            this._sampler.Start("select");
            yield return waitSallTime;
            this._sampler.Start("select");
            yield return waitSallTime;
            //then we wait for sample to finish so that it can be restarted
            this._sampler.SampleStopped += wait;
            locked = true;
            this._sampler.Start("select");
            yield return new WaitWhile(() => locked);
            this._sampler.SampleStopped -= wait;


            //***
            //SCENARIO 2 => play/check two distinct samples can't be played simultaneously and are not restarted with another start
            //***
            //load samples
            config = new SamplerConfiguration();
            config.AddInternal("shap1", "SamplesBRAROTIA/ShapeOfYou_mid44_Lead_1");
            config.AddInternal("shap2", "SamplesBRAROTIA/ShapeOfYou_mid47_Lead_4");
            config.AddInternal("shap3", "SamplesBRAROTIA/ShapeOfYou_mid43_Fx_1");
            locked = true;
            this._sampler.Load(config, (LoadingResult result) => { locked = false; });
            yield return new WaitWhile(() => locked);

            //now we wait for final sound of sampler to simplify test lisibility
            this._sampler.SampleStopped += wait;
            locked = true;
            this._sampler.Start("shap1");
            yield return new WaitWhile(() => locked);
            locked = true;
            this._sampler.Start("shap2");
            yield return new WaitWhile(() => locked);
            this._sampler.SampleStopped -= wait;


            //then we play both simultaneously and wait until they end
            lockedCountDown = 2;
            this._sampler.SampleStopped += waitMultiple;
            this._sampler.Start("shap1");
            this._sampler.Start("shap3");
            yield return new WaitWhile(() => lockedCountDown > 0);
            this._sampler.SampleStopped -= waitMultiple;

            //then we play rapidly without wait between yield
            this._sampler.Start("shap3");
            yield return waitSallTime;
            this._sampler.Start("shap3");
            yield return waitSallTime;
            //then we wait for sample to finish so that it can be restarted
            this._sampler.SampleStopped += wait;
            locked = true;
            this._sampler.Start("shap3");
            yield return new WaitWhile(() => locked);
            this._sampler.SampleStopped -= wait;



            //***
            //SCENARIO 3 Checking playing multiple samples and checking play-back limits
            //***
            //select and checkS are the same sound that can be played one by one or duplicated on one another
            //shap1 and shap3 are two different sounds having the same number of frames that can be played simultaneously or not
            //all theses sound can be composed and require two channels to play simultaneously

            //queue 3x shap1:=> restart shap1 in queue and then queue third shap1 (shap3 shouldn't make any difference)
            config = new SamplerConfiguration();
            config.AddInternal("shap1", "SamplesBRAROTIA/ShapeOfYou_mid44_Lead_1");
            config.AddInternal("shap3", "SamplesBRAROTIA/ShapeOfYou_mid43_Fx_1");
            locked = true;
            this._sampler.Load(config, (LoadingResult result) => { locked = false; });
            yield return new WaitWhile(() => locked);

            //first wait until the end of the shap1
            this._sampler.SampleStopped += wait;
            locked = true;
            this._sampler.Start("shap1");
            yield return new WaitWhile(() => locked);
            locked = true;
            this._sampler.Start("shap1");
            yield return new WaitWhile(() => locked);
            this._sampler.SampleStopped -= wait;


            //then we play them simultaneously and wait until they end
            lockedCountDown = 2;
            this._sampler.SampleStopped += waitMultiple;
            this._sampler.Start("shap1");
            this._sampler.Start("shap3");
            yield return new WaitWhile(() => lockedCountDown > 0);
            this._sampler.SampleStopped -= waitMultiple;

            //and finaly we test the maxima of two sounds
            this._sampler.Start("shap3");
            yield return waitSallTime;
            this._sampler.Start("shap3");
            yield return waitSallTime;
            this._sampler.SampleStopped += wait;
            locked = true;
            this._sampler.Start("shap3");
            yield return new WaitWhile(() => locked);
            this._sampler.SampleStopped -= wait;
        }
    }

}
