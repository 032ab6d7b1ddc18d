/*
 * Holds the result byte to report for a received move order and sends it by passing this instance
 * to App.MainManager.SendMoveControlOrderAsync. Reset sets the result back to 1, the same as its
 * starting value.
 */
using Common.Helper;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;

namespace AGVSimulationTool.Model
{
    /// <summary>
    /// 发送移动控制Model
    /// </summary>
    public class SendMoveControlModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// A raw byte, so any value from 0 to 255 can be sent. The value 1 is used both here and in
        /// ResetMoveControlOrder, so the two must change together.
        /// </summary>
        private byte _ReceivedMoveOrderResult = 1;
        /// <summary>
        /// 收到移动指令指令结果
        /// </summary>
        public byte ReceivedMoveOrderResult
        {
            get { return _ReceivedMoveOrderResult; }
            set { Set(ref _ReceivedMoveOrderResult, value); }
        }
        #endregion

        #region  命令

        /// <summary>
        /// 重置移动控制指令命令
        /// </summary>
        public RelayCommand ResetMoveControlOrderCmd
        {
            get
            {
                return new Lazy<RelayCommand>(() => new RelayCommand(ResetMoveControlOrder)).Value;
            }
        }

        /// <summary>
        /// 发送移动控制指令命令
        /// </summary>
        public RelayCommand SendMoveControlOrderCmd
        {
            get
            {
                // A new RelayCommand is built on every read of this property.
                return new Lazy<RelayCommand>(() => new RelayCommand(SendMoveControlOrder)).Value;
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 重置移动指令
        /// </summary>
        private void ResetMoveControlOrder()
        {
            ReceivedMoveOrderResult = 1;
        }

        /// <summary>
        /// 发送移动控制指令
        /// </summary>
        private void SendMoveControlOrder()
        {
            // Hands over the whole model, not just the result byte. The returned value is not
            // awaited.
            App.MainManager.SendMoveControlOrderAsync(this);
        }
        #endregion
    }
}
