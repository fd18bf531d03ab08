/*
 * Wraps the WCF web message encoder so that a request arriving with an empty body is decoded as if
 * its body were {}. Every other read, and every write, goes straight to the wrapped encoder. The
 * binding element builds a Factory around the inner web element's encoder factory, and that
 * Factory builds one Encoder around the web encoder. The Encoder takes its content type, media
 * type and message version from the web encoder. A MessageVersion set on the element is stored on
 * the inner web element. It therefore has to be set before CreateMessageEncoderFactory is called
 * for the encoder to see it.
 */
using System;
using System.IO;
using System.ServiceModel.Channels;
using System.Text;

namespace DraleLin
{
	/// <summary>
	/// The web message encoding of the service, reading an empty request body as the empty JSON
	/// object: an operation without arguments may be posted with no body at all.
	/// </summary>
	class EmptyBodyAsJsonEncodingBindingElement : MessageEncodingBindingElement
	{
		private readonly WebMessageEncodingBindingElement web = new WebMessageEncodingBindingElement();

		public override MessageVersion MessageVersion
		{
			get { return web.MessageVersion; }
			set { web.MessageVersion = value; }
		}

		public override MessageEncoderFactory CreateMessageEncoderFactory()
		{
			return new Factory( web.CreateMessageEncoderFactory() );
		}

		public override BindingElement Clone()
		{
			return new EmptyBodyAsJsonEncodingBindingElement();
		}

		public override bool CanBuildChannelListener<TChannel>( BindingContext context )
		{
			return context.CanBuildInnerChannelListener<TChannel>();
		}

		public override IChannelListener<TChannel> BuildChannelListener<TChannel>( BindingContext context )
		{
			// Placing this element in the binding parameters is how the inner HTTP transport finds
			// the message encoding to use while it builds its listener; without it the transport
			// would not decode through this encoder.
			context.BindingParameters.Add( this );
			return context.BuildInnerChannelListener<TChannel>();
		}

		class Factory : MessageEncoderFactory
		{
			private readonly MessageEncoder encoder;

			public Factory( MessageEncoderFactory web )
			{
				// One Encoder is built per factory and shared by every message that factory
				// serves, so it keeps no per-message state.
				encoder = new Encoder( web.Encoder );
			}

			public override MessageEncoder Encoder { get { return encoder; } }
			public override MessageVersion MessageVersion { get { return encoder.MessageVersion; } }
		}

		class Encoder : MessageEncoder
		{
			/// <summary>
			/// Two UTF-8 bytes, '{' and '}'. This array is only ever copied from, never handed on
			/// as a pooled buffer.
			/// </summary>
			private static readonly byte[] emptyObject = Encoding.UTF8.GetBytes( "{}" );
			private readonly MessageEncoder web;

			public Encoder( MessageEncoder web )
			{
				this.web = web;
			}

			public override string ContentType { get { return web.ContentType; } }
			public override string MediaType { get { return web.MediaType; } }
			public override MessageVersion MessageVersion { get { return web.MessageVersion; } }

			public override bool IsContentTypeSupported( string contentType )
			{
				return web.IsContentTypeSupported( contentType );
			}

			public override Message ReadMessage( ArraySegment<byte> buffer, BufferManager bufferManager, string contentType )
			{
				// An empty POST arrives with Count 0 and leaves with a 2-byte segment holding {}.
				// The bytes go into a buffer taken from bufferManager because the buffered web
				// reader owns the buffer it is given and returns it to that manager.
				if ( 0 == buffer.Count )
				{
					byte[] json = bufferManager.TakeBuffer( emptyObject.Length );
					Array.Copy( emptyObject, json, emptyObject.Length );
					// TakeBuffer may return an array longer than 2 bytes, so the segment length is
					// fixed at emptyObject.Length rather than json.Length.
					buffer = new ArraySegment<byte>( json, 0, emptyObject.Length );
				}
				return web.ReadMessage( buffer, bufferManager, contentType );
			}

			public override Message ReadMessage( Stream stream, int maxSizeOfHeaders, string contentType )
			{
				// The whole streamed body is copied into memory first, because an empty stream can
				// only be recognised once it has been read to the end.
				MemoryStream body = new MemoryStream();
				stream.CopyTo( body );
				return web.ReadMessage( new MemoryStream( 0 == body.Length ? emptyObject : body.ToArray() ), maxSizeOfHeaders, contentType );
			}

			public override ArraySegment<byte> WriteMessage( Message message, int maxMessageSize, BufferManager bufferManager, int messageOffset )
			{
				return web.WriteMessage( message, maxMessageSize, bufferManager, messageOffset );
			}

			public override void WriteMessage( Message message, Stream stream )
			{
				web.WriteMessage( message, stream );
			}
		}
	}
}
