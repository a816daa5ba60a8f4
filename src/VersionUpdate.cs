/// <summary>
/// 版本更新
/// </summary>
public class VersionUpdate
{
    //本地文件目录（聊天记录、关卡难度），环境变量 JH_DATA_PATH 可指定
    public static string DataPath { get { return (System.Environment.GetEnvironmentVariable("JH_DATA_PATH") ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "/jh") + "/"; } }
}
