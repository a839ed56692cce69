/*
 * Runs a Windows Workflow state machine that starts in FirstDelayState, waits two seconds, moves
 * to SecondDelayState, waits two seconds more, then enters DoneState, where the workflow
 * completes.
 */
using System;
using System.Diagnostics;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace SimpleWorkflows
{
	public sealed class StateMachineSample : StateMachineWorkflowActivity
	{
		public StateMachineSample()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Builds the activity tree. CanModifyActivities is on only while children are added, then
		/// turned off to lock the tree.
		/// </summary>
		[DebuggerNonUserCode]
		private void InitializeComponent()
		{
			this.CanModifyActivities = true;
			this.setStateToDone = new SetStateActivity();
			this.delayActivity2 = new DelayActivity();
			this.setStateTo = new SetStateActivity();
			this.delayActivity1 = new DelayActivity();
			this.WaitForDelay2 = new EventDrivenActivity();
			this.WaitForDelay1 = new EventDrivenActivity();
			this.DoneState = new StateActivity();
			this.SecondDelayState = new StateActivity();
			this.FirstDelayState = new StateActivity();
			// 
			// setStateToDone
			// 
			this.setStateToDone.Name = "setStateToDone";
			this.setStateToDone.TargetStateName = "DoneState";
			// 
			// delayActivity2
			// 
			this.delayActivity2.Name = "delayActivity2";
			this.delayActivity2.TimeoutDuration = System.TimeSpan.Parse("00:00:02");
			// 
			// setStateTo
			// 
			this.setStateTo.Name = "setStateTo";
			this.setStateTo.TargetStateName = "SecondDelayState";
			// 
			// delayActivity1
			// 
			this.delayActivity1.Name = "delayActivity1";
			this.delayActivity1.TimeoutDuration = System.TimeSpan.Parse("00:00:02");
			// 
			// WaitForDelay2
			// 
			this.WaitForDelay2.Activities.Add(this.delayActivity2);
			this.WaitForDelay2.Activities.Add(this.setStateToDone);
			this.WaitForDelay2.Name = "WaitForDelay2";
			// 
			// WaitForDelay1
			// 
			this.WaitForDelay1.Activities.Add(this.delayActivity1);
			this.WaitForDelay1.Activities.Add(this.setStateTo);
			this.WaitForDelay1.Name = "WaitForDelay1";
			// 
			// DoneState
			// 
			this.DoneState.Name = "DoneState";
			// 
			// SecondDelayState
			// 
			this.SecondDelayState.Activities.Add(this.WaitForDelay2);
			this.SecondDelayState.Name = "SecondDelayState";
			// 
			// FirstDelayState
			// 
			this.FirstDelayState.Activities.Add(this.WaitForDelay1);
			this.FirstDelayState.Name = "FirstDelayState";
			// 
			// StateMachineSample
			// 
			this.Activities.Add(this.FirstDelayState);
			this.Activities.Add(this.SecondDelayState);
			this.Activities.Add(this.DoneState);
			this.CompletedStateName = "DoneState";
			this.DynamicUpdateCondition = null;
			this.InitialStateName = "FirstDelayState";
			this.Name = "StateMachineSample";
			this.CanModifyActivities = false;
		}

		private StateActivity SecondDelayState;
		private SetStateActivity setStateToDone;
		private DelayActivity delayActivity2;
		private SetStateActivity setStateTo;
		private DelayActivity delayActivity1;
		private EventDrivenActivity WaitForDelay2;
		private EventDrivenActivity WaitForDelay1;
		private StateActivity DoneState;
		private StateActivity FirstDelayState;
	}
}
