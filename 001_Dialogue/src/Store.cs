	/*
	 * Converts object graphs to and from a property-list style XML document, with an extra
	 * namespace that carries types, shared references and engine types. Freeze creates a Freezer,
	 * whose constructor writes the prolog and opens the plist root; Add then dispatches on runtime
	 * type and recurses, and Finish or ToString closes the document. Thaw creates a Thawer over
	 * the same format; its Parse dispatches on element names and recurses through arrays and
	 * dictionaries. Both sides keep a reference table and a type table whose ids only line up
	 * because both assign them in the same document order. Short type names are resolved against
	 * the calling assembly, which the static entry points capture.
	 */
	using UnityEngine;
	using System;
	using System.IO;
	using System.Xml;
	using System.Text;
	using System.Collections;
	using System.Reflection;

	public class Store {
		
		/// <summary>
		/// Namespace bound to the x prefix on every root. The Thawer looks up the type and refId
		/// attributes by this URI, so changing it stops older documents from thawing with their
		/// types and references.
		/// </summary>
		const string kValbefenNameSpace = "http://valbefen.dk/namespaces/plistExtensions";
		
		// Constructor/Destructor
		//_____________________________________________
		public Store() {
		}
	
		// Make object from string
		//_____________________________________________
		public static object Thaw(string text) {
			// GetCallingAssembly is taken in the public entry point, so the Thawer can resolve the
			// short type names that were written for the calling assembly's types.
			Assembly caller = Assembly.GetCallingAssembly();
			Thawer thawer = new Thawer(text,caller);
			return thawer.Parse();
		}
	
		// Make string from object
		//_____________________________________________
		public static string Freeze(object o) {
			Assembly caller = Assembly.GetCallingAssembly();
			Freezer freezer = new Freezer(caller);
			// ToString finishes the document and reads the in-memory buffer back, so the result is
			// a complete plist including its XML declaration.
			return freezer.Add(o).ToString();
		}
		
		// Make object from stream
		//_____________________________________________
		public static object Thaw(Stream file) {
			Assembly caller = Assembly.GetCallingAssembly();
			Thawer thawer = new Thawer(file,caller);
			return thawer.Parse();
		}
	
		// Write object to stream
		//_____________________________________________
		public static void Freeze(object o, Stream file) {
			Assembly caller = Assembly.GetCallingAssembly();
			Freezer freezer = new Freezer(file,caller);
			// Finish closes the root and flushes the writer. The caller's stream is not closed
			// here.
			freezer.Add(o).Finish();
		}

		// Freezer
		//_____________________________________________
		class Freezer {
			Stream stream;
			XmlTextWriter writer;
			/// <summary>
			/// Maps each ArrayList, array and Hashtable already written to its id. Ids are taken
			/// from Count before insertion, so they run 0, 1, 2 in document order across all three
			/// kinds.
			/// </summary>
			Hashtable refCache;
			/// <summary>
			/// Maps each non-built-in type name already written to its id, so that repeats are
			/// written as ref!id.
			/// </summary>
			Hashtable typeCache;
			
			/// <summary>
			/// Types from this assembly, or from Store's own, are written by full name without
			/// assembly qualification.
			/// </summary>
			Assembly caller;
			
			// Constructor/Destructor
			//_____________________________________________
			public Freezer(Assembly i_Caller) {
				caller = i_Caller;
				stream = new MemoryStream();
				writer = new XmlTextWriter(stream,new UTF8Encoding());
				
				refCache = new Hashtable();
				typeCache = new Hashtable();

				// Prolog and open plist root; the root stays open until Finish. The x prefix
				// declared on the root is reused by every extension element and attribute written
				// below it.
				writer.WriteStartDocument();
				writer.WriteDocType("plist","-//Apple Computer//DTD PLIST 1.0//EN","http://www.apple.com/DTDs/PropertyList-1.0.dtd",null);
				writer.WriteStartElement("plist");
				
				writer.WriteAttributeString("version","1.0");
				writer.WriteAttributeString("xmlns","x",null,kValbefenNameSpace);
			}
		
			// Constructor/Destructor
			//_____________________________________________
			public Freezer(Stream i_Stream,Assembly i_caller) {
				caller = i_caller;
				stream = i_Stream;
				// Same prolog as the in-memory constructor, but written straight to the caller's
				// stream.
				writer = new XmlTextWriter(stream,new UTF8Encoding());
				
				refCache = new Hashtable();
				typeCache = new Hashtable();

				writer.WriteStartDocument();
				writer.WriteDocType("plist","-//Apple Computer//DTD PLIST 1.0//EN","http://www.apple.com/DTDs/PropertyList-1.0.dtd",null);
				writer.WriteStartElement("plist");
				
				writer.WriteAttributeString("version","1.0");
				writer.WriteAttributeString("xmlns","x",null,kValbefenNameSpace);
			}
		
			// GetTypeName for valbefen types
			//_____________________________________________
			string GetTypeName(Type type) {
				// Built-in value and array types get fixed short names, which match the switch in
				// Thawer.GetType and never enter typeCache.
				if (type == typeof(int)) return "int";
				if (type == typeof(bool)) return "bool";
				if (type == typeof(byte)) return "byte";
				if (type == typeof(char)) return "char";
				if (type == typeof(decimal)) return "decimal";
				if (type == typeof(double)) return "double";
				if (type == typeof(float)) return "float";
				if (type == typeof(int)) return "int";
				if (type == typeof(long)) return "long";
				if (type == typeof(sbyte)) return "sbyte";
				if (type == typeof(short)) return "short";
				if (type == typeof(uint)) return "uint";
				if (type == typeof(ulong)) return "ulong";
				if (type == typeof(ushort)) return "ushort";
				if (type == typeof(int[])) return "int[]";
				if (type == typeof(System.Collections.Hashtable[])) return "Hashtable[]";
				if (type == typeof(System.Collections.ArrayList[])) return "ArrayList[]";
				if (type == typeof(bool[])) return "bool[]";
				if (type == typeof(byte[])) return "byte[]";
				if (type == typeof(char[])) return "char[]";
				if (type == typeof(decimal[])) return "decimal[]";
				if (type == typeof(double[])) return "double[]";
				if (type == typeof(float[])) return "float[]";
				if (type == typeof(int[])) return "int[]";
				if (type == typeof(long[])) return "long[]";
				if (type == typeof(sbyte[])) return "sbyte[]";
				if (type == typeof(short[])) return "short[]";
				if (type == typeof(uint[])) return "uint[]";
				if (type == typeof(ulong[])) return "ulong[]";
				if (type == typeof(ushort[])) return "ushort[]";
				
				// Other types use their assembly-qualified name, or their plain full name when
				// they come from the caller or from this assembly, because Thawer.GetType searches
				// those two explicitly.
				string name = type.AssemblyQualifiedName;
				if (type.Assembly == caller || type.Assembly == typeof(Store).Assembly)
					name = type.ToString();
					
				// The first sighting writes id:name, with the id being the count before insertion;
				// later sightings write ref!id. Example: a first new enum type Mode gives 0:Mode,
				// the next new type gives 1:..., and Mode again gives ref!0.
				if (typeCache[name] != null)
					return string.Format("ref!{0}",(int)typeCache[name]);
				else {
					typeCache[name] = typeCache.Count;
					return string.Format("{0}:{1}",(int)typeCache[name],name);
				}
			}
			
			// Add object to stream
			//_____________________________________________
			public Freezer Add(object o) {
				
				// Dispatch order matters. Int32 is taken first and gets the untyped integer form,
				// ArrayList is tested before IsArray, and every array is caught before the
				// Hashtable and Unity checks.
				if (o == null) return Add();
				
				if (o is Int32 ) return Add((int)o);
				if (o is Int16 || o is Int64 || o is IntPtr || o is Byte || o is UInt16 || o is UInt32 || o is UInt64 || o is UIntPtr || o is SByte ) return AddCustomInteger(o);
				if (o is Single) return Add((float)o);
				if (o is Double) return AddCustomReal(o);
				if (o is Decimal) return AddCustomReal(o);
				if (o is String) return Add((string)o);
				if (o is Char) return Add((char)o);
				if (o is Boolean) return Add((bool)o);
				if (o is System.Collections.ArrayList) return Add((System.Collections.ArrayList)o);
				if (o.GetType().IsArray) return Add((System.Array)o);
				if (o is System.Collections.Hashtable) return Add((Hashtable)o);
				
				if (o is Vector3) return Add((Vector3)o);
				if (o is Vector4) return Add((Vector4)o);
				if (o is Quaternion) return Add((Quaternion)o);
				if (o is Color) return Add((Color)o);
				if (o is System.Enum) return Add((System.Enum)o);
				if (o is IStorable) return Add((IStorable)o);
				if (o is UnityEngine.Component) return Add((UnityEngine.Component)o);
				if (o is UnityEngine.GameObject) return Add((UnityEngine.GameObject)o);
				
				// Unsupported values are logged and written as null, so the document stays
				// well-formed and that slot thaws to null.
				Debug.LogError( string.Format("Type {0} is not supported by the serializer.",o.GetType()) );
				return Add();
			}
			
			// Add null to stream
			//_____________________________________________
			public Freezer Add() {
				writer.WriteStartElement("x","null",kValbefenNameSpace);
				writer.WriteEndElement();
				return this;
			}
			
			// Add integer to stream
			//_____________________________________________
			public Freezer Add(int i) {
				// A plain int carries no type attribute, and ParseInteger reads an untyped integer
				// back as int. Other integer types therefore go through AddCustomInteger to keep
				// their type.
				writer.WriteElementString("integer",i.ToString(System.Globalization.CultureInfo.InvariantCulture));
				return this;
			}
			
			// Add float to stream
			//_____________________________________________
			public Freezer Add(float f) {
				// A plain float also has no type attribute and thaws as float. The invariant
				// culture keeps '.' as the decimal separator whatever the machine's locale.
				writer.WriteElementString("real",f.ToString(System.Globalization.CultureInfo.InvariantCulture));
				return this;
			}
			
			// Add double to stream
			//_____________________________________________
			public Freezer AddCustomReal(object f) {
				// Double and decimal keep their type in x:type, and ParseReal converts them back
				// with Convert.ChangeType. Example: the double 2.5 becomes a real element with
				// x:type double and text 2.5.
				Type t = f.GetType();
				writer.WriteStartElement("real");
				writer.WriteAttributeString("x","type",kValbefenNameSpace,GetTypeName(t));
				writer.WriteString(Convert.ToString(f,System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteEndElement();
				return this;
			}
			
			// Add typed integer to stream
			//_____________________________________________
			public Freezer AddCustomInteger(object i) {
				// Example: (long)5 becomes an integer element with x:type long and text 5, and it
				// thaws as long 5 rather than int.
				Type t = i.GetType();
				writer.WriteStartElement("integer");
				writer.WriteAttributeString("x","type",kValbefenNameSpace,GetTypeName(t));
				writer.WriteString(Convert.ToString(i,System.Globalization.CultureInfo.InvariantCulture));
				writer.WriteEndElement();
				return this;
			}
			
		
			// Add string to stream
			//_____________________________________________
			public Freezer Add(String s) {
				writer.WriteElementString("string",s);
				return this;
			}
			
			// Add char to stream
			//_____________________________________________
			public Freezer Add(char c) {
				// Chars get their own element so they do not thaw as strings. ParseChar keeps the
				// first character of the text.
				writer.WriteStartElement("x","char",kValbefenNameSpace);
				writer.WriteString(c.ToString());
				writer.WriteEndElement();
				return this;
			}
		
			// Add key to dictionary
			//_____________________________________________
			public Freezer AddKey(string s) {
				writer.WriteElementString("key",s);
				return this;
			}
			
			// Add key to dictionary
			//_____________________________________________
			public Freezer AddKey(object o) {
				// Non-string keys are wrapped in x:key around their normal value encoding, so
				// ParseDict can rebuild them with Parse and, for example, an int key stays an int.
				if (o is string) return AddKey((string)o);
				
				writer.WriteStartElement("x","key",kValbefenNameSpace);
				Add(o);
				writer.WriteEndElement();
				return this;
			}
			
			// Add boolean to stream
			//_____________________________________________
			public Freezer Add(bool f) {
				if (f) writer.WriteElementString("true","");
				else writer.WriteElementString("false","");
				return this;
			}
			
			// Add Vector3 to stream
			//_____________________________________________
			public Freezer Add(Vector3 v) {
				// Components are written as untyped floats in x, y, z order. ParseVector3 unboxes
				// each one with a float cast, which depends on untyped reals thawing as float.
				writer.WriteStartElement("x","vector3",kValbefenNameSpace);
				Add(v.x);
				Add(v.y);
				Add(v.z);
				writer.WriteEndElement();
				return this;
			}
		
			// Add component to stream
			//_____________________________________________
			public Freezer Add(Component c) {
				// Only a reference is stored, not the component's data: the hierarchy path of its
				// object plus the component's type. ParseGo finds the object by path and fetches
				// that component type. Example: a component on Hand under Arm under Body is
				// written as /Body/Arm/Hand.
				Type t = c.GetType();
				writer.WriteStartElement("x","go",kValbefenNameSpace);
				writer.WriteAttributeString("x","type",kValbefenNameSpace,GetTypeName(t));
				string path = "/" + c.name;
				// Walks up the parents to the root, prepending each name with a slash.
				for (Transform parent = c.transform.parent; parent != null ; parent = parent.parent) {
					path = "/" + parent.name + path;
				}
				writer.WriteString(path);
				writer.WriteEndElement();
				return this;
			}
			
			// Add GameObject to stream
			//_____________________________________________
			public Freezer Add(GameObject c) {
				// Same path form as for components. Here the type attribute names GameObject, and
				// ParseGo returns the found object directly for that type.
				Type t = c.GetType();
				writer.WriteStartElement("x","go",kValbefenNameSpace);
				writer.WriteAttributeString("x","type",kValbefenNameSpace,GetTypeName(t));
				string path = "/" + c.name;
				for (Transform parent = c.transform.parent; parent != null ; parent = parent.parent) {
					path = "/" + parent.name + path;
				}
				writer.WriteString(path);
				writer.WriteEndElement();
				return this;
			}
		
			// Add Vector4 to stream
			//_____________________________________________
			public Freezer Add(Vector4 v) {
				writer.WriteStartElement("x","vector4",kValbefenNameSpace);
				Add(v.x);
				Add(v.y);
				Add(v.z);
				Add(v.w);
				writer.WriteEndElement();
				return this;
			}
		
			// Add Quaternion to stream
			//_____________________________________________
			public Freezer Add(Quaternion v) {
				// Written in x, y, z, w order, matching the constructor argument order used in
				// ParseQuaternion.
				writer.WriteStartElement("x","quaternion",kValbefenNameSpace);
				Add(v.x);
				Add(v.y);
				Add(v.z);
				Add(v.w);
				writer.WriteEndElement();
				return this;
			}
			
			// Add Color to stream
			//_____________________________________________
			public Freezer Add(Color v) {
				// Written in r, g, b, a order, matching ParseColor.
				writer.WriteStartElement("x","color",kValbefenNameSpace);
				Add(v.r);
				Add(v.g);
				Add(v.b);
				Add(v.a);
				writer.WriteEndElement();
				return this;
			}
			
			// Add Enum to stream
			//_____________________________________________
			public Freezer Add(System.Enum e) {
				Type t = e.GetType();
				writer.WriteStartElement("x","enum",kValbefenNameSpace);
				writer.WriteAttributeString("x","type",kValbefenNameSpace,GetTypeName(t));
				// Format F writes the member name, or comma-separated names for combined flags
				// such as A, B; Enum.Parse in ParseEnum accepts both.
				writer.WriteString(System.Enum.Format(t,e,"F"));
				writer.WriteEndElement();
				return this;
			}
			
			// Add array to stream
			//_____________________________________________
			public Freezer Add(System.Collections.ArrayList a) {
				// The list is registered before its items are written. Any repeat of it, including
				// the list containing itself, is therefore written as an arrayRef with the same id
				// instead of recursing. This form has no type attribute, so it thaws as an
				// ArrayList.
				if (refCache[a] != null) {
					writer.WriteStartElement("x","arrayRef",kValbefenNameSpace);
					writer.WriteAttributeString("x","refId",kValbefenNameSpace,refCache[a].ToString());
				} else {
					refCache[a] = refCache.Count;
					writer.WriteStartElement("array");
					writer.WriteAttributeString("x","refId",kValbefenNameSpace,refCache[a].ToString());
					foreach (object o in a) 
						Add(o);
				}
				writer.WriteEndElement();
				return this;
			}
			
			// Add array to stream
			//_____________________________________________
			public Freezer Add(System.Array a) {
				// Arrays add x:type so that ParseArray can rebuild the element type. They share
				// refCache ids and the arrayRef element with ArrayLists.
				if (refCache[a] != null) {
					writer.WriteStartElement("x","arrayRef",kValbefenNameSpace);
					writer.WriteAttributeString("x","refId",kValbefenNameSpace,refCache[a].ToString());
				} else {
					refCache[a] = refCache.Count;
					writer.WriteStartElement("array");
					writer.WriteAttributeString("x","refId",kValbefenNameSpace,refCache[a].ToString());
					writer.WriteAttributeString("x","type",kValbefenNameSpace,GetTypeName(a.GetType()));
					foreach (object o in a) 
						Add(o);
				}
				writer.WriteEndElement();
				return this;
			}
			
			// Add dictionary to stream
			//_____________________________________________
			public Freezer Add(System.Collections.Hashtable h) {
				// Dictionaries follow the same scheme using dictRef. Each entry is written as a
				// key element followed by its value.
				if (refCache[h] != null) {
					writer.WriteStartElement("x","dictRef",kValbefenNameSpace);
					writer.WriteAttributeString("x","refId",kValbefenNameSpace,refCache[h].ToString());
				} else {
					refCache[h] = refCache.Count;
					writer.WriteStartElement("dict");
					writer.WriteAttributeString("x","refId",kValbefenNameSpace,refCache[h].ToString());

					foreach (DictionaryEntry item in h) {
						AddKey(item.Key);
						Add(item.Value);
					}
				}
				writer.WriteEndElement();
				return this;
			}
			
			// Finish document
			//_____________________________________________
			public void Finish() {
				// Closes the plist root opened in the constructor, ends the document and flushes.
				// It belongs after the top-level Add.
				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
			}
			
			// Return serialized stream
			//_____________________________________________
			public override string ToString() {
				// Finishes the document, rewinds the stream to its start and returns everything
				// written as text.
				Finish();
				stream.Seek(0,SeekOrigin.Begin);
				StreamReader reader = new StreamReader(stream);
				return reader.ReadToEnd();
			}
		}
		
		// Thawer (inflate data)
		//_____________________________________________
		class Thawer {
		
			Assembly caller;
			
			Stream stream;
			XmlTextReader reader;
			/// <summary>
			/// Maps refId strings to the object built for that id, so that later arrayRef and
			/// dictRef elements return the same instance.
			/// </summary>
			Hashtable refCache;
			/// <summary>
			/// Maps ref!id keys to resolved types; an entry is filled the first time id:name
			/// appears.
			/// </summary>
			Hashtable typeCache;
			
			// Constructor/Destructor
			//_____________________________________________
			public Thawer(string data,Assembly i_Caller)  {
				caller = i_Caller;
				
				stream = new MemoryStream();
				// The string is written into a buffer with StreamWriter's default UTF-8 encoding,
				// then rewound so the reader starts at the beginning.
				StreamWriter writer = new StreamWriter(stream);
				writer.Write(data);
				writer.Flush();
				stream.Seek(0,SeekOrigin.Begin);
				reader = new XmlTextReader(stream);
				// No resolver is set, so the DOCTYPE's external DTD is not fetched.
				reader.XmlResolver = null;
				// All whitespace is reported so ParseString can keep whitespace inside values;
				// Read skips it between elements.
				reader.WhitespaceHandling = WhitespaceHandling.All;
				// Positions the reader on the first non-whitespace node before Parse runs.
				Read();
				refCache = new Hashtable();
				typeCache = new Hashtable();
				
			}
		
			// Constructor/Destructor
			//_____________________________________________
			public Thawer(Stream i_Stream,Assembly i_Caller)  	{
				caller = i_Caller;
				stream = i_Stream;
				reader = new XmlTextReader(stream);
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.All;
				Read();
				refCache = new Hashtable();
				typeCache = new Hashtable();
				
			}
			
			// Get type from typename (and cache it)
			//_____________________________________________
			Type GetType(string typeName) {
				switch (typeName) {
					case "int": return typeof(int);
					case "bool": return typeof(bool);
					case "byte": return typeof(byte);
					case "char": return typeof(char);
					case "decimal": return typeof(decimal);
					case "double": return typeof(double);
					case "float": return typeof(float);
					case "long": return typeof(long);
					case "sbyte": return typeof(sbyte);
					case "short": return typeof(short);
					case "uint": return typeof(uint);
					case "ulong": return typeof(ulong);
					case "ushort": return typeof(ushort);
					case "int[]": return typeof(int[]);
					case "Hashtable[]": return typeof(System.Collections.Hashtable[]);
					case "ArrayList[]": return typeof(System.Collections.ArrayList[]);
					case "bool[]": return typeof(bool[]);
					case "byte[]": return typeof(byte[]);
					case "char[]": return typeof(char[]);
					case "decimal[]": return typeof(decimal[]);
					case "double[]": return typeof(double[]);
					case "float[]": return typeof(float[]);
					case "long[]": return typeof(long[]);
					case "sbyte[]": return typeof(sbyte[]);
					case "short[]": return typeof(short[]);
					case "uint[]": return typeof(uint[]);
					case "ulong[]": return typeof(ulong[]);
					case "ushort[]": return typeof(ushort[]);
				}
					
				// A name not yet cached is read as id:name. The part after the first colon is
				// tried with Type.GetType, then in the caller's assembly, then in Store's
				// assembly. The result is cached under ref!id for later ref!id names. Example:
				// 0:Mode loads Mode and caches it as ref!0.
				if (typeCache[typeName] == null) {
					string[] pair = typeName.Split(new char[]{':'},2);
					Type type = Type.GetType(pair[1]);
					if (type == null) type = caller.GetType(pair[1]);
					if (type == null) type = typeof(Store).Assembly.GetType(pair[1]);
					if (type == null) throw new Exception(string.Format("Could not load type {0}",pair[1]));
					typeCache[string.Format("ref!{0}",pair[0])] = type;
					return type;
				} else {
					return (Type)typeCache[typeName];
				}
			}
			
			// Read
			//_____________________________________________
			void Read() {
				// Advances one node, then skips any whitespace nodes.
				reader.Read();
				while (reader.NodeType == XmlNodeType.Whitespace) reader.Read();
			}
		
		
			// Parse whole plist
			//_____________________________________________
			public object Parse() {
				// plistLevel counts open plist elements, so the root's end tag ends the top-level
				// call. ret is never assigned, so reaching an end tag before any value yields
				// null, as with an empty plist.
				int plistLevel = 0;
				object ret = null;
				
				// Each value element goes to its parser, which consumes the whole element and
				// returns. A nested call from ParseArrayImpl or ParseDict therefore returns after
				// exactly one value.
				while (!reader.EOF) {
					string refId;
					switch (reader.NodeType) {
						case XmlNodeType.Element:
								// refId is read while the reader is still on the start tag,
								// because the parsers move past it.
								refId = reader.GetAttribute("refId",kValbefenNameSpace);
								// Unprefixed plist elements are matched by Name; extension
								// elements are matched by LocalName, so their prefix is ignored.
								if (reader.Name == "plist") {
									plistLevel ++;
									Read();
									break;
								} else if (reader.Name == "array") {
									return ParseArray( refId );
								} else if (reader.Name == "dict") {
									return ParseDict( refId );
								} else if (reader.LocalName == "arrayRef" || reader.LocalName == "dictRef" || reader.LocalName == "objectRef") {
									return ParseRef( refId );
								} else if (reader.Name == "string" ) {
									return ParseString();
								} else if (reader.LocalName == "char") {
									return ParseChar();
								} else if (reader.Name == "real") {
									return ParseReal();
								} else if (reader.Name == "integer") {
									return ParseInteger();
								} else if (reader.Name == "true") {
									return ParseTrue();
								} else if (reader.Name == "false") {
									return ParseFalse();
								} else if (reader.LocalName == "null") {
									return ParseNull();
								} else if (reader.LocalName == "vector3") {
									return ParseVector3();
								} else if (reader.LocalName == "vector4") {
									return ParseVector4();
								} else if (reader.LocalName == "quaternion") {
									return ParseQuaternion();
								} else if (reader.LocalName == "color") {
									return ParseColor();
								} else if (reader.LocalName == "enum") {
									return ParseEnum();
								} else if (reader.LocalName == "go") {
									return ParseGo();
								}else {
									// For an unknown element only its start tag is skipped, so
									// this loop then visits its children.
									Debug.LogError( "Unknown tag: "+ reader.Name );
									Read();
									break;
								}
						case XmlNodeType.EndElement:
								plistLevel --;
								if (plistLevel <= 0) {
									return ret;
								} else Read();
								break;

						// Stray whitespace, text, comments, the DOCTYPE and the XML declaration
						// are stepped over.
						case XmlNodeType.Whitespace:
								Read();
								break;
						case XmlNodeType.Text:
								Read();
								break;
						case XmlNodeType.Comment:
								Read();
								break;
						case XmlNodeType.DocumentType:
								Read();
								break;
						case XmlNodeType.XmlDeclaration:
								Read();
								break;
						default:	
							Debug.LogError( string.Format("Unexpected {0} node: {1}",reader.NodeType,reader.Name)  );
							Read();
							break;	
					}
				}
				return ret;
			}
			
			// Parse a vector3
			//_____________________________________________
			public Vector3 ParseVector3() {
				// Children are read as a list of thawed values. The float casts unbox them, so
				// each component must have been written as an untyped real.
				ArrayList a = ParseArrayImpl();
				return new Vector3((float)a[0],(float)a[1],(float)a[2]);
			}
			
			// Parse a vector4
			//_____________________________________________
			public Vector4 ParseVector4() {
				ArrayList a = ParseArrayImpl();
				return new Vector4((float)a[0],(float)a[1],(float)a[2],(float)a[3]);
			}
			
			// Parse a quaternion
			//_____________________________________________
			public Quaternion ParseQuaternion() {
				ArrayList a = ParseArrayImpl();
				return new Quaternion((float)a[0],(float)a[1],(float)a[2],(float)a[3]);
			}
			
			// Parse a color
			//_____________________________________________
			public Color ParseColor() {
				ArrayList a = ParseArrayImpl();
				return new Color((float)a[0],(float)a[1],(float)a[2],(float)a[3]);
			}
			
			// Parse an array
			//_____________________________________________
			public object ParseArray(string refId) {
				// The type attribute is read before ParseArrayImpl moves the reader off the start
				// tag.
				string typeName = reader.GetAttribute("type",kValbefenNameSpace);
				Type type = null;
				if (typeName != null) type = GetType(typeName);
			
				object returnValue = ParseArrayImpl();
				// Typed arrays are rebuilt from the list by element type. Example: x:type int[]
				// with two integers gives the ArrayList [1, 2], then an int[2] copied from it.
				// Without a type the ArrayList is returned as it is.
				if (type != null && type.GetElementType() != null) {
					System.Array typedArray = System.Array.CreateInstance(type.GetElementType(),((ArrayList)returnValue).Count);
					((ArrayList)returnValue).CopyTo(typedArray,0);
					returnValue = typedArray;
				}
				
				// The id is registered after the content is read, and it maps to the final object,
				// typed array or list, that later arrayRef elements return.
				if (refId != null) {
					refCache[refId] = returnValue;
				}
			
				return returnValue;
			}
			
			// Parse an array
			//_____________________________________________
			public ArrayList ParseArrayImpl() {
				// Consumes the whole element. A self-closing one gives an empty list; otherwise
				// each child is parsed until the end tag, which is consumed as well.
				ArrayList retVal = new ArrayList();
				if (reader.IsEmptyElement) {
					Read();
					return retVal;
				}
				Read();
				while (!reader.EOF) {
					if (reader.NodeType == XmlNodeType.EndElement) {
						Read();
						return retVal;
					}
					retVal.Add( Parse() );
				}
				return retVal;
			}
		
			// Parse a dictionary
			//_____________________________________________
			public Hashtable ParseDict(string refId) {
				Hashtable ret = new Hashtable();
				
				// Registered before its entries are read, so a dictRef within its own entries
				// resolves to this same Hashtable.
				if (refId != null) {
					refCache[refId] = ret;
				}
				
				if (reader.IsEmptyElement) {
					Read();
					return ret;
				}
				Read();
				object key = null;
				while (!reader.EOF) {
					if (reader.NodeType == XmlNodeType.Element) {
						// A plain key holds a string. An x:key wraps one value that Parse
						// rebuilds, with a Read to step into the wrapper and another to step out
						// of it.
						if (reader.Name == "key") {
							key = ParseString();
						} else if (reader.LocalName == "key") {
							Read();
							key = Parse();
							Read();
						} else {
							Read();
						}
					} else if (reader.NodeType == XmlNodeType.EndElement) {
						Read();
						return ret;
					} else {
						Read();
					}
					// The value element that follows each key becomes that key's entry.
					ret[key] = Parse();
				}
				return ret;
			}
		
			// Parse a string
			//_____________________________________________
			public string ParseString() {
				// Handles both the self-closing and the open/close form; empty content gives an
				// empty string.
				StringBuilder sb = new StringBuilder();
			
				if (reader.IsEmptyElement) {
					Read();
					return "";
				}
				// Raw reader.Read is used here, not Read, so a whitespace-only value is kept
				// rather than skipped, for example a char that is a single space.
				reader.Read();
				while (!reader.EOF) {
					if (reader.NodeType == XmlNodeType.EndElement) {
						// Consumes the end tag so the reader sits on the next sibling.
						Read();
						return sb.ToString();
					} else if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.CDATA ||  reader.NodeType == XmlNodeType.Whitespace ) {
						// Text, CDATA and whitespace nodes are concatenated; other nodes inside
						// are skipped.
						sb.Append(reader.Value);
					}
					Read();
				}
				return sb.ToString();
			}
			
			// Parse a char
			//_____________________________________________
			public char ParseChar() {
				return ParseString()[0];
			}
			
			// Parse a real
			//_____________________________________________
			public object ParseReal() {
				// Untyped reals come from Freezer.Add(float) and parse as float, while typed reals
				// convert to the named type. A new NumberFormatInfo is culture-independent, which
				// matches the invariant text the Freezer writes.
				string typeName = reader.GetAttribute("type",kValbefenNameSpace);
				Type type = null;
				if (typeName != null) type = GetType(typeName);
				
				if (typeName == null) return float.Parse(ParseString(),System.Globalization.CultureInfo.InvariantCulture);
				
				if (type != null) 
					return Convert.ChangeType(ParseString(),type,new System.Globalization.NumberFormatInfo());
				else {
					Debug.LogError( string.Format("Unsupported real type: {0}",typeName) );
					return null;
				}
			}
			
			// Parse a int
			//_____________________________________________
			public object ParseInteger() {
				// Same rule as ParseReal: untyped gives int, and typed goes through
				// Convert.ChangeType, so x:type long with text 5 gives a long.
				string typeName = reader.GetAttribute("type",kValbefenNameSpace);
				Type type = null;
				if (typeName != null) type = GetType(typeName);
				
				if (typeName == null) return int.Parse(ParseString(),System.Globalization.CultureInfo.InvariantCulture);
				
				if (type != null) 
					return Convert.ChangeType(ParseString(),type,new System.Globalization.NumberFormatInfo());
				else {
					Debug.LogError( string.Format("Unsupported integer type: {0}",typeName) );
					return null;
				}
			}
			
			// Parse a enum
			//_____________________________________________
			public object ParseEnum() {
				// The type attribute is required here. The text is parsed by member name, as
				// written by Enum.Format with F.
				string typeName = reader.GetAttribute("type",kValbefenNameSpace);
				Type type = GetType(typeName);
				return Enum.Parse(type,ParseString());
			}

			// Parse a game object or component
			//_____________________________________________
			public object ParseGo() {
				// The type is read before ParseString consumes the element. If Find matches
				// nothing, null is returned whatever the type; otherwise a component type is
				// looked up on the found object with GetComponent.
				Type type = GetType(reader.GetAttribute("type",kValbefenNameSpace));
				GameObject go = GameObject.Find(ParseString());
				if (go == null || type == typeof(GameObject)) return go;
				return go.GetComponent(type);
			}

			// Parse a true
			//_____________________________________________
			public bool ParseTrue() {
				// Accepts the element self-closed or with content; any content is read and
				// ignored.
				if (!reader.IsEmptyElement) ParseString(); else Read();
				return true;
			}
			
			// Parse a false
			//_____________________________________________
			public bool ParseFalse() {
				if (!reader.IsEmptyElement) ParseString(); else Read();
				return false;
			}
			
			// Parse a null
			//_____________________________________________
			public object ParseNull() {
				if (!reader.IsEmptyElement) ParseString(); else Read();
				return null;
			}
			
			// Parse a ref
			//_____________________________________________
			public object ParseRef(string refId) {
				// Returns whatever was registered for the id, so the referenced container must
				// have been registered earlier in the read.
				if (!reader.IsEmptyElement) ParseString(); else Read();
				return refCache[refId];
			}
		
		}		
	}
