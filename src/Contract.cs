// A mercenary contract between an employer and a mercenary, as the server sends it.
public class Contract
{
	public int id;
	public int cost;
	public int commission;
	public int progress;
	public int goal;
	public int merc_id;
	public int employer_id;
	public int employer_flag_id;
	public int employer_avatar_id;
	public int employer_goose;
	public string employer_name = string.Empty;
	public long employer_rankpoints;
	// 0 active; -1 paid by progress; -2 cancelled; 1 and above finished.
	public int result;
	// Unix seconds.
	public int start;
	public int end;
	public bool squad_cup;
}
