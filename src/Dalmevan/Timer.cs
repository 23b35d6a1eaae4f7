using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalmevan
{
	/// <summary>
	/// Raises Elapsed when a running timer reaches its interval, then stops, or starts over when it
	/// loops.
	/// </summary>
	public class Timer
	{
		public float Interval;
		public event Action Elapsed;

		private readonly bool loop;
		private bool running;
		private float time;

		internal Timer(float interval, bool autoStart, bool loop)
		{
			Interval = interval;
			running = autoStart;
			this.loop = loop;
		}

		public void Restart()
		{
			time = 0f;
			running = true;
		}

		internal void Advance(float deltaTime)
		{
			if (!running)
				return;

			time += deltaTime;
			if (time < Interval)
				return;

			if (loop)
				time -= Interval;
			else
				running = false;
			Elapsed.Raise();
		}
	}

	/// <summary>
	/// Timers are advanced every frame by a MonoBehaviour kept here, made again when a scene load
	/// has destroyed it.
	/// </summary>
	public static class TimerManager
	{
		private static TimerRunner runner;

		public static Timer NewTimer(float interval, bool autoStart, bool loop)
		{
			if (!runner)
			{
				runner = new GameObject("TimerManager").AddComponent<TimerRunner>();
			}
			Timer timer = new Timer(interval, autoStart, loop);
			runner.Timers.Add(timer);
			return timer;
		}

		private class TimerRunner : MonoBehaviour
		{
			public readonly List<Timer> Timers = new List<Timer>();

			private void Update()
			{
				foreach (Timer timer in Timers.ToArray())
				{
					timer.Advance(Time.deltaTime);
				}
			}
		}
	}
}
