/// <summary>
/// Something the info panel can describe: a title and details.
/// </summary>
public interface InfoProvider
{
	string GetTitle();
	string GetDetails();
}
