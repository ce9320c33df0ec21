/*
 * Builds outgoing analytics messages: each subclass owns one MessageVO created with its type name.
 * Reading Msg clears its params and refills them through the virtual FillMessageParams. Subclasses
 * call the base first, which adds the timestamp, the data and the subtypes.
 */
using System;
using System.Text;

namespace Kontagent
{
	internal enum MessageTypes
	{
		apa,
		ctxt,
		cpu,
		evt,
		mcpu,
		mtu,
		pgr,
		ucc,
		ucfr,
		ucir,
		ufr,
		uir,
		ust
	}

	/// <summary>
	/// Базовый класс формирования сообщений
	/// </summary>
	internal abstract class AbstractMessageCreator
	{
		internal MessageVO msg;
		private readonly MessageTypes _type;
		private readonly KontagentDataVO _dataVo;

		protected AbstractMessageCreator(MessageTypes type, KontagentDataVO dataVO = null)
		{
			_dataVo = dataVO;
			// The enum member's name becomes the type string: MessageTypes.evt gives "evt".
			msg = new MessageVO(type.ToString());
		}

		public MessageVO Msg 
		{
			get 
			{
				// Each read returns the same instance, rebuilt from the VO fields as they are now.
				msg.Params.Clear();
				FillMessageParams();
				return msg;
			}
		}

		protected virtual void FillMessageParams()
		{
			msg.Add("ts", msg.TimeStamp.ToString());
			if (_dataVo != null)
			{
				if (!string.IsNullOrEmpty(_dataVo.jsonData))
				{
					msg.Add("data", EncodeToBase64(_dataVo.jsonData));
				}
				if (_dataVo is KontagentSubTypesVO)
				{
					var dataVo = (KontagentSubTypesVO)_dataVo;
					msg.Add("st1", dataVo.st1);
					msg.Add("st2", dataVo.st2);
					msg.Add("st3", dataVo.st3);
				}
			}        
		}

		public string EncodeToBase64(string s)
		{
			var toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(s);  
			return System.Convert.ToBase64String(toEncodeAsBytes); 
		}       
	}
}
