/*
 * Tracks one run's score, best score, currency, level and a time counter, loading the saved values
 * from Storage in Reset and writing them back in Save. The controller's state changes call OnMenu,
 * OnGame, OnFinish, OnRevive, OnLose and OnWin, which decide whether a run starts fresh or keeps
 * its totals. Each UpdateGame call adds a point and, while the counter runs, advances values.time.
 * OnTimeStart starts that counter and OnTimeFinish turns it into a bonus score. UpdateData
 * refreshes the currency text and the game screen after each change.
 */
using UnityEngine;
using System.Linq;
using DG.Tweening;
using Dorletra;
using Dorletra.Application.Entities;
using Dorletra.Application;
using Dorletra.Application.Utils;

namespace Dorletra.Application
{
	public class Counter : Entity
	{
		//回合
		public enum GameType { NORMAL, ENDLESS }

		//分数
		public struct Score 
		{ 
			public int current;
			public int best; 
			public bool update; 
		}
			
		//是否开始重置积分
		[HideInInspector] public GameType gameType;
		[HideInInspector] public Values values;
		/// <summary>
		/// Set when the run resumes from REVIVE and cleared on a fresh start or a win; resetTime
		/// counts the revives in the current run.
		/// </summary>
		[HideInInspector] public bool reset;
		[HideInInspector] public int resetTime;
		[HideInInspector] public bool isGameWin;
		/// <summary>
		/// When set, the next NextBuildIndex call clears it and returns 7 without reading or
		/// writing Storage.
		/// </summary>
		[HideInInspector] public bool isFirst;
		[Header("Game references")]
		public Node currency;
		public Texts texts;

		//游戏开始
		protected override void OnStart()
		{
			Reset();

			//start no new notify
			controller.counter.values.newBallNotifyTime = Time.time + 120f;
		}

		//回到菜单
		public virtual void OnMenu()
		{
			Save();
			Reset();
		}

		//开始游戏
		public virtual void OnGame()
		{
			// A fresh run (from MENU or FINISH) reloads totals and zeroes the score, while coming
			// back from REVIVE keeps the score and counts one more revive; any other previous
			// state changes nothing.
			switch (controller.previous)
			{
				case Controller.State.MENU:
				case Controller.State.FINISH:
					Reset();
					break;
			}

			switch (controller.previous)
			{
				case Controller.State.MENU:
				case Controller.State.FINISH:
					reset = false;
					resetTime = 0;
					break;
				case Controller.State.REVIVE:
					reset = true;
					resetTime++;
					break;
			}
		}

		//完成本回合
		public virtual void OnFinish()
		{
			Save();
		}

		//复活
		public virtual void OnRevive()
		{
			Save();
		}

		//增加得分
		public virtual void OnScore(int value = 1)
		{
			// Points count only in the GAME state. OnBest fires at most once per run because
			// update stays set until Reset: with best 10, the step from 10 to 11 calls OnBest and
			// then raises best to 11.
			switch (controller.state)
			{
				case Controller.State.GAME:
					values.score.current += value;
					if (!values.score.update && values.score.current > values.score.best) OnBest();
					values.score.best = Math.Max(values.score.current, values.score.best);
					UpdateData();
					
					controller.controllers.mission.OnScore(value);
					break;
			}
		}

		//增加货币
		public virtual void OnCurrency(int value = 1)
		{
			values.currency += value;
			currency.Sequence(
				currency.Scale(0.1, 1.1).SetEase(Ease.OutSine),
				currency.Scale(0.1, 1).SetEase(Ease.InSine));
			UpdateData();
		}

		//增加时间
		public virtual void OnTimeStart()
		{
			// Any running counter is cashed in first so its bonus is not lost, then the counter
			// restarts at 1.
			OnTimeFinish();
			values.time = 1;
			controller.screens.game.OnTimeStart();
		}

		//完成时间
		public virtual void OnTimeFinish()
		{
			if (values.time > 0)
			{
				texts.time.Create(true);
				texts.time.StopTweens();
				texts.time.SetFade(1);
				texts.time.SetScale(1);
				texts.time.SetRotation(Math.Random(-5, 5));
				
				// The multiplier grows by one per 50 ticks from 100 up: 99 gives 99, 120 gives
				// 240, 260 gives 1300, and 300 or more gives six times the count.
				var gainedScore = values.time;
				
				if (values.time < 100)
				{
					gainedScore = values.time;
				}
				else if (values.time >= 100 && values.time < 150)
				{
					gainedScore = values.time * 2;
				}
				else if (values.time >= 150 && values.time < 200)
				{
					gainedScore = values.time * 3;
				}
				else if (values.time >= 200 && values.time < 250)
				{
					gainedScore = values.time * 4;
				}
				else if (values.time >= 250 && values.time < 300)
				{
					gainedScore = values.time * 5;
				}
				else
				{
					gainedScore = values.time * 6;
				}
				
				texts.time.SetData(gainedScore);
				texts.time.Spawn(texts.time.Sequence(texts.time.Scale(0.1, 1.5), texts.time.Scale(0.15, 0.8), texts.time.Fade(0.3, 0), texts.time.Finish(delegate() { texts.time.Destroy(true); })));
				// OnScore adds the bonus only while in GAME, though the text is shown regardless;
				// zeroing time stops UpdateGame from advancing it.
				OnScore(gainedScore);
				values.time = 0;
				
				controller.screens.game.OnTimeFinish();
				
				if (Math.Probably(50))
				{
					controller.environment.UpdateColor();	
				}
			}
			
		}
		
		//回合失败
		public virtual void OnLose()
		{
			OnTimeFinish();
			texts.time.Destroy();
			Save();
		}

        public virtual int NextBuildIndex()
        {
			if (isFirst)
            {
				isFirst = false;
				return 7;
			}
            // A stored index of 0 (the default when the key is absent) yields 1. Otherwise a band
            // is drawn: below 20 gives 1, below 40 gives 2, below 60 gives 3, below 80 gives 7 and
            // sets controller.isChr, below 87 gives 4, below 94 gives 5, else 6.
            values.buildIndex = Storage.GetInt("values.build.index", 0);
			if (values.buildIndex == 0)
            {
				values.buildIndex = 1;
			} else
            {
				int build = 6;
				int chance = Math.Random(0, 100);
				if (chance < 20)
                {
					build = 1;
				} else if(chance >= 20 && chance < 40)
                {
					build = 2;
				} else if (chance >= 40 && chance < 60)
				{
					build = 3;
				} else if (chance >= 60 && chance < 80)
				{
					build = 7;
					controller.isChr = true;
				} else if (chance >= 80 && chance < 87)
				{
					build = 4;
				} else if (chance >= 87 && chance < 94)
				{
					build = 5;
				} else
                {
					build = 6;
                }
                values.buildIndex = build;
            }
            Storage.SetInt("values.build.index", values.buildIndex);
            return values.buildIndex;
        }

		//完成游戏
		public virtual void OnWin()
		{
			isGameWin = true;
			OnTimeFinish();
			
			texts.time.Destroy();
			values.level++;
			values.characterRevivePositionZ = 0;
			reset = false;
			resetTime = 0;
			Save();
		}

		//最佳分数
		protected virtual void OnBest()
		{
			// The flag is set even when best is 0, but the environment is told only when an
			// earlier best exists.
			values.score.update = true;
            if (values.score.best > 0)
            {
				controller.environment.OnBest();
            }
		}

		//重置计数
		public virtual void Reset()
		{
			isGameWin = false;
			values.score.update = false;
			values.score.current = 0;
			values.score.best = Storage.GetInt("values.score.best", 0);
			values.currency = Storage.GetInt("values.currency", 0);
			values.level = Storage.GetInt("values.level", 0);
			if (values.level <= 0) { values.level = 1; }
            values.characterRevivePositionZ = 0;
			
			// Normal runs lengthen by 200 per level, so level 1 is 800 and level 3 is 1200;
			// endless runs get a fixed very large distance.
			if(gameType == GameType.NORMAL) {
				values.levelDistance = 800 + ((values.level - 1) * 200);
			} else {
				values.levelDistance = 90000000;
			}
			
			values.needShowIntAd = true;
            UpdateData();
		}
		
		public virtual void addCharacterReviveDistance(float dis)
		{
			values.characterRevivePositionZ = dis - 50;
		}

		//保存计数
		public virtual void Save()
		{
			Storage.SetInt("values.score.best", values.score.best);
			Storage.SetInt("values.currency", values.currency);
			Storage.SetInt("values.level", values.level);

			// The upload happens only after a new best was reached this run; update is not cleared
			// here, so later saves in the same run upload again.
			if (values.score.update)
			{
				AdsManager.Instance.UploadScore(0, values.score.best);
			}
			
			Storage.Save();
		}

		//更新菜单
		public virtual void UpdateMenu()
		{
			
		}

		//更新游戏
		public virtual void UpdateGame()
		{
			//增加分数
			OnScore();
			
			if (values.time > 0)
			{
				values.time++;
			}
			
			UpdateData();
		}

		//更新数据
		public virtual void UpdateData()
		{
			//更新数据
			texts.currency.SetData(values.currency);
			controller.screens.game.UpdateData();
		}
		
		[System.Serializable]
		public struct Texts
		{
			public Text currency;
			public Text time;
		}
		
		public struct Values
		{
			public Score score;
			public int time;
			public int games;
			public int currency;
			public int level;
			public float characterRevivePositionZ;
			public float levelDistance;
			public int buildIndex;
			public float newBallNotifyTime;

			public bool needShowIntAd;
		}
	}
}
