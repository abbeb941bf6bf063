using System;
using System.Collections.Generic;
using System.Linq;

using Holoville.HOTween;
using I2.Loc;
using P31RestKit;
using UnityEngine;

/// <summary>
/// Окно с результатами прохождения, куда также включается вся статистика
/// </summary>
class HighscoresWindow : MainWindowScript
{
    /// <summary>
    /// Тип уровня, за которым нужно следить
    /// </summary>
    LevelTypes levelType;

    #region Публичные переменные

    /// <summary>
    /// Кнопка логина с помощью фейсбука
    /// </summary>
    public GameObject facebookLoginButton;

    /// <summary>
    /// Скроллируемая область
    /// </summary>
    public tk2dUIScrollableArea scrollableArea;

    /// <summary>
    /// Плашка, блокирующая интерфейс
    /// </summary>
    public GameObject lockPlane;

    /// <summary>
    /// Нет друзей в этой игре
    /// </summary>
    public GameObject friendsNotPlayLabel;

    #endregion

    /// <summary>
    /// Список дочерних панелей друзей
    /// </summary>
    public List<HighscoreItem> items = new List<HighscoreItem>();

    /// <summary>
    /// Начальная инициализация окна
    /// </summary>
    /// <param name="_levelType">Тип уровня для таблицы результатов</param>
    public void Init(LevelTypes _levelType)
    {
        levelType = _levelType;

        friendsNotPlayLabel.SetActive(false);

        if (FBWrapper.Instance.IsLoggedIn)
        {
            facebookLoginButton.SetActive(false);

            // Levels are stored one-based, so the enum value is shifted by one. Sorting by waves
            // descending puts the best result at rank 1.
            var friends = ProfileService.instance.friendFacebookResults.list.Where(b => b.level == (int)(levelType + 1)).OrderByDescending(a => a.wavesCount);

            if (friends.Count() > 0) 
            {
                int k = 0;

                foreach (var friendResult in friends)
                {
                    // Items must hold at least one entry: the first one is the template that extra
                    // rows are cloned from.
                    if (items.Count <= k)
                    {
                        GameObject go = Instantiate(items[0].cachedGameObject) as GameObject;

                        go.transform.parent = items[0].cachedTransform.parent;
                        // Each new row sits 120 units below the first, e.g. k = 3 gives -360.
                        go.transform.localPosition = items[0].cachedTransform.localPosition + new Vector3(0, -120 * k, 0);

                        items.Add(go.GetComponent<HighscoreItem>());
                    }

                    items[k].Init(friendResult, k + 1);
                    ++k;

                }

                // Clears rows left over from an earlier, longer list.
                for (int i = k; i < items.Count; ++i)
                {
                    items[i].Init(null, 0);
                }

                // 100 units of padding plus 120 per row, e.g. 4 friends give 580.
                scrollableArea.ContentLength = 100 + 120 * friends.Count();
            }
            else 
            {
                friendsNotPlayLabel.SetActive(true);

                foreach (HighscoreItem item in items)
                {
                    item.Init(null, 0);
                }
            }
        }
        else 
        {
            // Rebuilds the list with the same level type once scores arrive; one handler however
            // often Init runs, released when the window closes.
            FBWrapper.Instance.ScoresWasGotEvent -= ScoresWasGotHandler;
            FBWrapper.Instance.ScoresWasGotEvent += ScoresWasGotHandler;

            foreach (HighscoreItem item in items)
            {
                item.Init(null, 0);
            }
        }
    }

    void ScoresWasGotHandler(bool result)
    {
        Init(levelType);
    }

    protected override void OnChangeStateHandler(bool _isOpened, bool _isShown)
    {
        // A closed window waits for no scores; the next Init subscribes again.
        if (!_isOpened)
            FBWrapper.Instance.ScoresWasGotEvent -= ScoresWasGotHandler;
    }

    #region Кнопки

    /// <summary>
    /// Метод, вызывающийся при нажатии на кнопку "Логин с помощью фейсбука"
    /// </summary>
    public void FacebookLogin()
    {
        lockPlane.SetActive(true);

        FBWrapper.Instance.Login((res) => {
            if (FBWrapper.Instance.IsLoggedIn)
            {
                facebookLoginButton.SetActive(false);
            }

            // Unlocks the interface whether or not login succeeded.
            lockPlane.SetActive(false);
        });
    }

    #endregion
}
