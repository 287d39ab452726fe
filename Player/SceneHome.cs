/*
 * Builds the home scene: a floor, a ball resting on it, and a canvas whose UIHome component
 * receives every panel, tween, button and page reference it works with. The main panel holds two
 * sub-panels, the title page at x 0 and level select at x 1306, and the Play and Back buttons call
 * SwitchPanel with 2 and 1. Level buttons come from the number of .tmx files on disk and are
 * spread across pages, with one dot image per page.
 */
using System;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace BouncePlayer
{
    public static partial class Scenes
    {
        /// <summary>
        /// Scene `Home`: the main panel and, 1306 units to its right, level select with one button per
        /// level file of Resources/Levels, paged; the home ball bouncing on a floor.
        /// </summary>
        public static void BuildHome()
        {
            Build.Camera(new Vector3(0, 0, -10));
            var floor = Build.Obj("Floor");
            floor.transform.position = new Vector3(0, -4, 0);
            // The floor's top is -4 + 0.5 = -3.5 and the ball's bottom is -3 - 0.5 = -3.5, so the
            // ball starts touching the floor.
            Build.Add<BoxCollider2D>(floor).size = new Vector2(20, 1);
            var ballGo = Build.Obj("HomeBall");
            ballGo.transform.position = new Vector3(0, -3, 0);
            Build.Add<SpriteRenderer>(ballGo);
            Build.Add<CircleCollider2D>(ballGo).radius = 0.5f;
            var ball = Build.Add<Rigidbody2D>(ballGo);

            var canvas = Build.Obj("Canvas");
            var ui = Build.Add<UIHome>(canvas);
            ui.ball = ball;
            ui.easeType = Ease.OutQuad;
            ui.PanelMain = Rect("PanelMain", canvas.transform, 0);
            ui.Panel1 = Rect("Panel1", ui.PanelMain, 0);
            ui.Panel2 = Rect("Panel2", ui.PanelMain, 1306);

            var title = Build.Text("Title", ui.Panel1, "Bounce");
            var play = Build.Button("Play", ui.Panel1, () => ui.SwitchPanel(2));
            // The sound field is set by name through reflection because it is not public. A wrong
            // name makes GetField return null, and the SetValue call then fails.
            Build.Set(Build.Add<PlaySoundOnClick>(play.gameObject), "sound", Build.Clip("click"));
            ui.anisOn1 = new[] { Build.Add<DOTweenAnimation>(title.gameObject), Build.Add<DOTweenAnimation>(play.gameObject) };
            Build.Button("Endless", ui.Panel1, ui.OnEnlessmodeClick);
            Build.Button("Rate", ui.Panel1, ui.RateButtonEvent);
            Build.Button("Leaderboard", ui.Panel1, ui.ShowLeaderboard);

            var levelsTitle = Build.Text("LevelsTitle", ui.Panel2, "Select Level");
            var back = Build.Button("Back", ui.Panel2, () => ui.SwitchPanel(1));
            ui.anisOn2 = new[] { Build.Add<DOTweenAnimation>(levelsTitle.gameObject), Build.Add<DOTweenAnimation>(back.gameObject) };
            // Prev and Next get no listener here; only the references are handed to UIHome.
            ui.UI_buttonBackGP = Build.Button("Prev", ui.Panel2);
            ui.UI_buttonNextGP = Build.Button("Next", ui.Panel2);
            Build.Button("UnlockAll", ui.Panel2, ui.OnUnlockAllLevel);
            Build.Button("ResetAll", ui.Panel2, ui.OnResetAllLevel);

            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "Levels");
            // A missing folder counts as zero levels.
            int levels = Directory.Exists(dir) ? Directory.GetFiles(dir, "*.tmx").Length : 0;
            // Half the levels, rounded up, clamped to 1..6 per page, with at least two pages. For
            // 0 levels that gives 1 per page and 2 pages; for 5 levels, 3 per page and 2 pages;
            // for 20 levels, 6 per page and (20 + 5) / 6 = 4 pages.
            int perPage = Math.Max(1, Math.Min(6, (levels + 1) / 2));
            int pages = Math.Max(2, (levels + perPage - 1) / perPage);
            ui.gameLevelPanels = new RectTransform[pages];
            ui.gameLevelPanelsDots = new Image[pages];
            for (int p = 0; p < pages; p++)
            {
                ui.gameLevelPanels[p] = Rect("Page" + (p + 1), ui.Panel2, 0);
                // Only the first page sits in view; the others start 1000 units below.
                ui.gameLevelPanels[p].anchoredPosition = new Vector2(0, p == 0 ? 0 : -1000);
                ui.gameLevelPanelsDots[p] = Build.Image("Dot" + (p + 1), ui.Panel2);
            }
            for (int i = 1; i <= levels; i++)
            {
                // Level i goes on page (i - 1) / perPage. With 6 per page, level 7 lands on the
                // second page.
                var b = Build.Button("Level" + i, ui.gameLevelPanels[(i - 1) / perPage]);
                var level = Build.Add<ButtonLevelSelect>(b.gameObject);
                level.myLevelIndex = i;
                level.myLevelText = Build.Text("Level" + i + "Text", b.transform);
                // Three star images per level button, each a child of that button.
                level.starImages = new Image[3];
                for (int s = 0; s < 3; s++)
                {
                    level.starImages[s] = Build.Image("Level" + i + "Star" + (s + 1), b.transform);
                }
            }
        }

        /// <summary>A UI object with a RectTransform, x units right of its parent.</summary>
        static RectTransform Rect(string name, Transform parent, float x)
        {
            // The object needs a RectTransform so that anchoredPosition can place it.
            var r = Build.Add<RectTransform>(Build.Obj(name, parent));
            r.anchoredPosition = new Vector2(x, 0);
            return r;
        }
    }
}
