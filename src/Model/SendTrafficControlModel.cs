/*
 * Traffic control request the simulated AGV sends: the request kind (approval or release), the
 * traffic area number and the point number. A dropdown list is built from the enum. Reset returns
 * only the kind to RequestApproval. Sending passes this instance to
 * App.MainManager.SendTrafficControlOrderAsync.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 交管控制指令Model
    /// </summary>
    public class SendTrafficControlModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Starts as RequestApproval (1), the same value ResetTrafficOrder restores.
        /// </summary>
        private TrafficControlType _TrafficControl = TrafficControlType.RequestApproval;
        /// <summary>
        /// 交管控制指令
        /// </summary>
        public TrafficControlType TrafficControl
        {
            get { return _TrafficControl; }
            set { Set(ref _TrafficControl, value); }
        }

        /// <summary>
        /// A ushort defaulting to 0; PointNumber below has the same type and default.
        /// </summary>
        private ushort _TrafficAreaNumber;
        /// <summary>
        /// 交管区编号
        /// </summary>
        public ushort TrafficAreaNumber
        {
            get { return _TrafficAreaNumber; }
            set { Set(ref _TrafficAreaNumber, value); }
        }

        private ushort _PointNumber;
        /// <summary>
        /// 点位编号
        /// </summary>
        public ushort PointNumber
        {
            get { return _PointNumber; }
            set { Set(ref _PointNumber, value); }
        }

        /// <summary>
        /// 交管控制指令的下拉列表
        /// </summary>
        public List<TrafficControlType> TrafficControlTypeList
        {
            // Rebuilt from the enum on each read, using the current TrafficControl value.
            get { return EnumExtension.EnumToEnumList<TrafficControlType>(TrafficControl); }
        }
        #endregion

        #region  命令

        /// <summary>
        /// 重置交管指令命令
        /// </summary>
        public RelayCommand ResetTrafficOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(ResetTrafficOrder)).Value;
            }
        }

        /// <summary>
        /// 发送交管指令命令
        /// </summary>
        public RelayCommand SendTrafficOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(SendTrafficOrder)).Value;
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 重置交管指令
        /// </summary>
        private void ResetTrafficOrder()
        {
            // Area and point numbers are left as they are; only the request kind goes back to
            // approval.
            TrafficControl = TrafficControlType.RequestApproval;
        }

        /// <summary>
        /// 发送交管指令
        /// </summary>
        private void SendTrafficOrder()
        {

            // The returned value is not awaited, so send errors do not surface in this command.
            App.MainManager.SendTrafficControlOrderAsync(this);
        }
        #endregion
    }
}
