/*
 * Shows StatsManager's money and research points as short numbers, refreshing both labels every
 * frame in Update, and shows timed messages. IntegerSystem divides by 1000 per step and appends
 * the suffix for that step. ShowMessage is a coroutine: it sets and shows the message label, waits
 * two seconds, then hides the label again. SomePanelOpen reports only teslaPanelOpen.
 */
using System.Collections;
using TMPro;
using UnityEngine;

namespace Reactor {
    public class GUI : MonoBehaviour {
        public static GUI Instance;

        public TextMeshProUGUI moneyText;
        public TextMeshProUGUI researchText;
        public TextMeshProUGUI messageText;
        public bool teslaPanelOpen;
        public double currentMoneyGain;

        private static readonly string[] suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx" };

        public bool SomePanelOpen {
            get { return teslaPanelOpen; }
        }

        void Awake() {
            Instance = this;
        }

        void Update() {
            UpdateTexts("MoneyText");
            UpdateTexts("ResearchText");
        }

        public void UpdateTexts(string textName) {
            switch(textName) {
                case "MoneyText":
                    moneyText.text = IntegerSystem(StatsManager.Instance.money, true);
                    break;
                case "ResearchText":
                    researchText.text = IntegerSystem(StatsManager.Instance.researchPoints, true);
                    break;
            }
        }

        /// <summary>
        /// Short form with a suffix per thousand, e.g. 1500 gives "1.5K" with decimals and "2K" without.
        /// </summary>
        public string IntegerSystem(double number, bool decimals) {
            int step = 0;
            // Division stops at the last suffix, so 1e24 gives "1000Sx" instead of reading past
            // the table. The test uses the absolute value, so negative amounts are shortened too.
            while(System.Math.Abs(number) >= 1000 && step < suffixes.Length - 1) {
                number /= 1000;
                step++;
            }
            return number.ToString(decimals ? "0.##" : "0") + suffixes[step];
        }

        public IEnumerator ShowMessage(string message) {
            messageText.text = message;
            messageText.gameObject.SetActive(true);
            yield return new WaitForSeconds(2);
            messageText.gameObject.SetActive(false);
        }
    }
}
