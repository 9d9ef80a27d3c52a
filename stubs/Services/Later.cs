// Helper of the service stand-ins (Prime31, YouTube, AdColony, Unibill): runs their answers on a
// later frame, after a given game time, as the native plugins answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class Later : MonoBehaviour
{
	class Job
	{
		public int frame;
		public float time;
		public Action run;
	}

	static Later runner;
	readonly List<Job> jobs = new List<Job>();

	public static void Run(float seconds, Action run)
	{
		if (runner == null)
			runner = Engine.Resident<Later>("~Later");
		runner.jobs.Add(new Job { frame = Time.frameCount, time = Time.time + seconds, run = run });
	}

	void Update()
	{
		foreach (Job job in jobs.ToArray())
		{
			if (Time.frameCount > job.frame && Time.time >= job.time)
			{
				jobs.Remove(job);
				job.run();
			}
		}
	}
}
