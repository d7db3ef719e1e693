/*
 * Queues hero status text and damage or heal numbers, then releases them at throttled rates in
 * Update. At most one status label per second and one number per 0.2 s are spawned, each as a
 * PopLabelEffect under showRoot with the next value of the shared depth counter. Nothing is
 * spawned until SetShowRoot has been given a root and SetEnable(true) is set, and queued items
 * wait until then. Status labels are kept in the content list and their positions are updated
 * every frame until they report overred.
 */
using COTK.Game;
using System.Collections.Generic;
using UnityEngine;
using utils;
using efx;

namespace COTK.Managers
{
    public class HeroLabelManager : MonoBehaviour
    {
        /// <summary>
        /// Minimum gap in seconds between two status labels; NUM_INTERVAL is the gap for numbers.
        /// </summary>
        private static readonly float TIME_INTERVAL = 1f;
        private static readonly float NUM_INTERVAL = 0.2f;

        public class ContentWithColor {
            public ContentWithColor(Color color, string content) {
                this.color = color;
                this.content = content;
            }

            public Color color;
            public string content;
        }

        private float lastTipTime = 0f;
        private float lastNumTime = 0f;

        /// <summary>
        /// FIFO queues; the oldest entry is shown first.
        /// </summary>
        LinkedList<string> labelToShow = new LinkedList<string>();
        LinkedList<ContentWithColor> numToShow = new LinkedList<ContentWithColor>();
        
        private Transform showRoot;
        private bool _enabled;

        private DepthRecorder depthRecorder;
        private readonly Vector3 shiftPos = new Vector3(0.2f, 0.1f, 0);
            private List<PopLabelEffect> content = new List<PopLabelEffect>();


        public void SetShowRoot(Transform showRoot) 
        {
            this.showRoot = showRoot;
        }

        public void SetEnable(bool enabled)
        {
            this._enabled = enabled;
        }

        public void AddNumLabel(int num, Color color, PopLabelEffect.POP_STYLE popStyle, DepthRecorder recorder) 
        {
            ContentWithColor cwc = new ContentWithColor(color, num.ToString());
            numToShow.AddLast(cwc);
            // The recorder from the latest call replaces the previous one, and Update raises its
            // depth for every label it spawns.
            this.depthRecorder = recorder;
        }

        public void AddLabel(string label, DepthRecorder recorder)
        {
            labelToShow.AddLast(label);
            this.depthRecorder = recorder;
        }

        public void Update() 
        {
            if (showRoot != null && _enabled)
            {
                float durTip = Time.time - lastTipTime;
                float durNum = Time.time - lastNumTime;
                // If the last status label appeared at 10.0 s, the next one waits until 11.0 s.
                // Each frame releases at most one item of each kind, so five queued numbers take
                // about one second to appear.
                if (durTip >= TIME_INTERVAL)
                {
                    if (labelToShow.Count > 0)
                    {
                        lastTipTime = Time.time;
                        string content = labelToShow.First.Value;
                        labelToShow.RemoveFirst();
                        // Raised before the effect is built, so each new label gets a higher depth
                        // value than the one before it.
                        ++depthRecorder.depth;
                        PopLabelEffect plab = new PopLabelEffect(PopLabelEffect.POP_STYLE.STATUS, content, showRoot, shiftPos, depthRecorder, () => { }, Color.yellow, 0, null);
                        this.content.Add(plab);
                    }
                }

                if (durNum >= NUM_INTERVAL)
                {
                    if (numToShow.Count > 0)
                    {
                        lastNumTime = Time.time;
                        ContentWithColor cwc = numToShow.First.Value;
                        numToShow.RemoveFirst();
                        ++depthRecorder.depth;
                        PopLabelEffect plab = new PopLabelEffect(PopLabelEffect.POP_STYLE.NUM, cwc.content, showRoot, shiftPos, depthRecorder, () => { }, cwc.color, 0, null);
                    }
                }
            }

            UpdateLabels();
        }

        private void UpdateLabels() {
            // Finished effects are removed first, then the rest are updated. This runs even when
            // the manager is disabled, so labels already on screen keep moving.
            content.RemoveAll(u => u.overred);
            foreach (PopLabelEffect label in content) {
                label.UpdatePos();
            }
        }
    }
}
