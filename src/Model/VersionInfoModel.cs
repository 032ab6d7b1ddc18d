/*
 * Supplies fixed release-note text for the version view. The constructor builds it once with
 * StringBuilder and assigns the field directly, so no change notice fires; none is needed, because
 * the view can only bind after the object exists.
 */
using GalaSoft.MvvmLight;
using System.Text;

namespace AGVSimulationTool.Model
{
    public class VersionInfoModel : ViewModelBase
    {
        private string _VersionContent;
        public string VersionContent
        {
            get { return _VersionContent; }
            set { Set(ref _VersionContent, value); }
        }

        public VersionInfoModel()
        {
            // Release blocks are separated by a blank AppendLine, and the last block has none
            // after it. A new entry goes at the end, after adding a blank line.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("V0.1  Alpha Release Note");
            sb.AppendLine("1、针对iValon通讯接口协议V1.9版,增加登录指令、心跳指令、移动指令、状态指令、任务指令、交管指令的发送与接收");
            sb.AppendLine("2、对于状态指令，可以在指定时间间隔内循环发送当前地标变化");
            sb.AppendLine();
            sb.AppendLine("V0.2  Alpha Release Note");
            sb.AppendLine("1、开启关闭监听服务以及端口号的设置可通过界面左下角进行操作");
            sb.AppendLine("2、增加软件图标");
            sb.AppendLine();
            sb.AppendLine("V0.3  Alpha Release Note");
            sb.AppendLine("1、增加多服务器测试板块，可用于进行多台小车的模拟，仅限于批量发送状态指令");
            sb.AppendLine("2、增加版本信息板块，用于记录版本修订说明");
            sb.AppendLine();
            sb.AppendLine("V0.4  Alpha Release Note");
            sb.AppendLine("1、单独服务器中，循环发送状态指令增加等待点和交管点设置逻辑");
            sb.AppendLine("2、发送状态指令中，升降销的状态改为可自由编辑文本框数字值");
            _VersionContent = sb.ToString();
        }
    }
}
