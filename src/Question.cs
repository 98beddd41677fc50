/// <summary>
/// Question record with plain text fields; getFilePath gives its base class the name "Question".
/// </summary>
public class Question : GameConfigDataBase
{
    public string Id;
    public string TypeName;
    public string Title;
    public string Author;
    public string Content;

    protected override string getFilePath()
    {
        return "Question";
    }
}
