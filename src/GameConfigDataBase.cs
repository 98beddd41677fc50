//配置表数据基类
public abstract class GameConfigDataBase
{
    /// <summary>
    /// Each subclass gives the path of its own configuration table file.
    /// </summary>
    protected abstract string getFilePath();
}
