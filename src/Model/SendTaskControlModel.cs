/*
 * Task number and execution result for the reply to a task control order, sent by passing this
 * instance to App.MainManager.SendTaskControlOrderAsync. Reset only restores the result to 1 and
 * leaves the task number as entered.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 任务执行结果指令Model
    /// </summary>
    public class SendTaskControlModel : ViewModelBase
    {
        #region 属性

        
        /// <summary>
        /// Defaults to 0 and is not touched by the reset command, so it carries over between sends.
        /// </summary>
        private uint _TaskNumber =0;
        /// <summary>
        /// 任务号
        /// </summary>
        public uint TaskNumber
        {
            get { return _TaskNumber; }
            set { Set(ref _TaskNumber, value); }
        }

        /// <summary>
        /// A raw byte rather than an enum, so any value from 0 to 255 can be sent. It starts at 1,
        /// the same value the reset writes.
        /// </summary>
        private byte _TaskExecuteResult = 1;
        /// <summary>
        /// 任务执行结果
        /// </summary>
        public byte TaskExecuteResult
        {
            get { return _TaskExecuteResult; }
            set { Set(ref _TaskExecuteResult, value); }
        }
        #endregion

        #region  命令


        /// <summary>
        /// 重置任务控制指令命令
        /// </summary>
        public RelayCommand ResetTaskControlOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(ResetSendTaskControlOrder)).Value;
            }
        }

        /// <summary>
        /// 发送任务控制指令命令
        /// </summary>
        public RelayCommand SendTaskControlOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(SendTaskControlOrder)).Value;
            }
        }
        #endregion  

        #region  方法  
        /// <summary>
        /// 重置任务指令
        /// </summary>
        private void ResetSendTaskControlOrder()
        {
            // Only the result is reset. TaskNumber keeps its value, so the next send reuses it.
            TaskExecuteResult = 1;
        }

        /// <summary>
        /// 发送任务控制指令
        /// </summary>
        private void SendTaskControlOrder()
        {
            App.MainManager.SendTaskControlOrderAsync(this);
        }

        #endregion
    }
}
