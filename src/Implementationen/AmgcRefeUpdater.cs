namespace Implementationen
{
	using System.Collections.Generic;
	using System.Data;

	using ElvoNex.Datenzugriff;

	using GlobaleDefinitionen;

	/// <summary>
	/// Aktualisiert amgc_refe.
	/// </summary>
	public class AmgcRefeUpdater : IAmgcRefeUpdater
	{
		/// <summary>
		/// Sets the tenant's counter to the highest agru_matchcode of that tenant, or to 1 when the
		/// tenant has no agru rows.
		/// </summary>
		private const string _UpdateStatement = @"UPDATE dbo.refe_agmc SET refe_zaehler = (SELECT ISNULL (MAX (agru_matchcode),1) FROM dbo.agru WHERE agru_mandant = @Mandant) WHERE refe_mandant = @Mandant";

		private readonly IAbfragenAusfuehrer _AbfragenAusfuehrer;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="AmgcRefeUpdater"/> class.
		/// </summary>
		public AmgcRefeUpdater()
			: this(new AbfragenAusfuehrer())
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AmgcRefeUpdater"/> class.
		/// </summary>
		/// <param name="abfragenAusfuehrer">
		/// IAbfragenAusfuehrer.
		/// </param>
		public AmgcRefeUpdater(IAbfragenAusfuehrer abfragenAusfuehrer)
		{
			_AbfragenAusfuehrer = abfragenAusfuehrer;
		}

		#endregion
			
		/// <summary>
		/// Aktualisiert die amgc_refe.
		/// Setzt den hoechsten Matchcode des Mandanten in refe_zaehler.
		/// </summary>
		/// <param name="serverParameter">
		/// Servereinstellungen.
		/// </param>
		public void AktualisiereRefe(ServerParameter serverParameter)
		{
			// The tenant is passed as a parameter for both the subquery and the WHERE clause.
			Dictionary<string, object> parameterCollection = new Dictionary<string, object>
			{
				{ "@Mandant", serverParameter.Mandant }
			};
			_AbfragenAusfuehrer.FuehreStatementAus(serverParameter, _UpdateStatement, parameterCollection, CommandType.Text);
		}
	}
}
