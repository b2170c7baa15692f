/*
 * A read-only disable flag, plus a variant that can also set it.
 */
namespace Legal.ToukiJouhouBox.Bukken
{
	public interface ITkrCheckValue
	{
		bool IsDisable{ get; }
	}

	public interface ITkrEditableCheckValue : ITkrCheckValue
	{
		void SetCheck( bool disable );
	}
}
