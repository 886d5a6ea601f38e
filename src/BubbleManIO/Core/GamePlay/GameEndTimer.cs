/*
 * Runs the match clock and ends the round. A three-minute countdown is shown as mm:ss, and the win
 * and loss conditions are checked every frame. A win needs a living player and either the clock at
 * zero or one creature left alive on the leaderboard. A destroyed player is a loss. Either outcome
 * shows its panel and requests one native ad, and a win saves the player's size as Best when it
 * beats the stored value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleManIO.Core.GamePlay
{
    [RequireComponent(typeof(Text))]
    public class GameEndTimer : MonoBehaviour
    {
        [SerializeField] private GameObject[] endGameUI;
        [SerializeField] private GameObject[] gameplayUIElement;
        [SerializeField] private GameObject[] m_endGameLayer;
        [SerializeField] private GameObject[] m_gameLayer;
        [SerializeField] private GameObject WinPanel;
        [SerializeField] private GameObject LosePanel;

        private Text m_text;
        private float m_deltaSeconds;
        private LeaderBoard m_leaderBoard;
        private Player m_player;
        /// <summary>
        /// Shared by the win and loss paths, so a round requests at most one ad.
        /// </summary>
        private bool m_isAdRequested = false;

        private TimeSpan m_timeToGameEnd = new TimeSpan(0, 3, 00);


        private void Start()
        {
            m_text = GetComponent<Text>();
            m_leaderBoard = FindObjectOfType<LeaderBoard>();
            // Cached once. A destroyed player then compares equal to null under Unity's object
            // equality, which is how a loss is noticed.
            m_player = FindObjectOfType<Player>();

            // Shows the gameplay layer when the timer starts.
            Array.ForEach(m_gameLayer, uiElement => {
                uiElement.SetActive(true);
            });

        }

        private void Update()
        {
            m_deltaSeconds += Time.deltaTime;
            // Ticks one whole second after more than 1 s has built up; the leftover fraction is
            // dropped, so the countdown runs slightly slow. It stops at zero.
            if (m_deltaSeconds > 1 && m_timeToGameEnd.TotalSeconds > 0)
            {
                m_timeToGameEnd = m_timeToGameEnd.Subtract(new TimeSpan(0, 0, 1));
                m_deltaSeconds = 0;
                // The backslash escapes the colon, as TimeSpan custom formats require. E.g. 2 min
                // 59 s shows as 02:59.
                m_text.text = m_timeToGameEnd.ToString(@"mm\:ss");
            }

            // Checked every frame after the win, so WinGame repeats; m_isAdRequested keeps the
            // ad to a single request. A destroyed player has lost, whatever is left.
            if (m_player != null && (m_timeToGameEnd.TotalSeconds == 0 || m_leaderBoard.AliveScalableCreatures.Count == 1))
            {
                WinGame();
            }

            // 自己被灭了！
            if (m_player == null) LoseGame();
        }

        private void WinGame()
        {
            m_player.StopMoving();
            
            // GetFloat returns 0 when Best was never saved, so any positive size is stored the
            // first time.
            if (m_player.Size > PlayerPrefs.GetFloat("Best"))
                PlayerPrefs.SetFloat("Best", m_player.Size);

            WinPanel.SetActive(true);

            // 胜利则播放广告
            if (!m_isAdRequested)
            {
                Ad();
                m_isAdRequested = true;
            }

        }


        private void LoseGame()
        {
            LosePanel.SetActive(true);

            // 输了播广告
            if (!m_isAdRequested)
            {
                Ad();
                m_isAdRequested = true;
            }
        }

        /// <summary>
        /// 旧代码
        /// </summary>
        private void EndGame()
        {
            foreach (var endGameElement in endGameUI)
            {
                endGameElement.SetActive(true);
            }
            foreach (var gameplayUI in gameplayUIElement)
            {
                gameplayUI.SetActive(false);
            }
            Array.ForEach(m_endGameLayer, uiElement => {
                uiElement.SetActive(true);
            });
            

            // The player may already be destroyed, so stopping and saving are skipped then.
            if (m_player != null)
            {
                m_player.StopMoving();

                if (m_player.Size > PlayerPrefs.GetFloat("Best"))
                    PlayerPrefs.SetFloat("Best", m_player.Size);
            }

            
            
        }

        private void Ad()
        {
            // On channels other than Oppo, Vivo, HuaWei and Mi, this shows nothing.
            SingletonMonoBehaviour<AdManager>.Get().PlayNative();
        }


    }
}
