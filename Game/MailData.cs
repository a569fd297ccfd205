/// <summary>
/// One mail entry: sender, subject, message, item record and read and protect flags.
/// </summary>
public class MailData
{
	public int no;
	public painItemData itemData;
	public string message;
	public string timeBefore;
    public bool isRead;
    public string userName;
    public string subject;
    public bool isProtect;
}
