namespace Bridge.Lib;
using RenmeBex.Com.Lib;
using RenmeBex.Framework.Core.Lib;
	/// <summary>
	/// Has no fields or methods, and its constructor does nothing.
	/// </summary>
	class NamespaceDoc
	{
		public NamespaceDoc()
		{

		}



	}
