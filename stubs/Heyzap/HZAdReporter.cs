// Stand-in for the ads SDK: passes a shown ad's state reports to its listener, one report a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Heyzap
{
	public class HZAdReporter : MonoBehaviour
	{
		private static HZAdReporter _reporter;

		private Queue<Action> _reports = new Queue<Action>();

		public static void Add(Action report)
		{
			// Also made again when the engine has destroyed the previous one.
			if (_reporter == null)
			{
				_reporter = new GameObject("HZAdReporter").AddComponent<HZAdReporter>();
			}

			_reporter._reports.Enqueue(report);
		}

		private void Update()
		{
			if (_reports.Count > 0)
			{
				_reports.Dequeue()();
			}
		}
	}
}
