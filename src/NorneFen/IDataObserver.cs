namespace NorneFen
{
	public interface IDataObserver
	{
		/// <summary>
		/// dataValue null means "no value"; dataType is the declared type of the observed member.
		/// </summary>
		void OnUpdateData(IDataContainer container, string dataName, object dataValue, System.Type dataType);
	}
}
