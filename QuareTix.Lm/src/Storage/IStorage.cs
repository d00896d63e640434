/*
 * Declares key-based reads, pair writes and existence checks; WriteValue takes only a value, with
 * no key.
 */
namespace Storage
{
	internal interface IStorage
	{
		string ReadValue(string key);

		void WriteValue(string value);

		void WritePair(string key, string value);

		bool Exists(string key);
	}
}
