/// <summary>
/// One table reader in the DBReaderManager queue; Read pulls its asset from the open bundle.
/// </summary>
public interface IDBReader
{
	bool Read(ABManager.AssetLoader loader);
}
