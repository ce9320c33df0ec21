/*
 * Purchase request that sends store receipt data under the _BUY command. The base class builds the
 * command from cmdID and WriteCommandParam. An error status is kept in error. On success
 * ext_status and the crystal balance are read, and a bonus only when the status is "OK".
 */
using System.IO;
using System.Text;

public class SROBuy : StorageRequestOne {
    public BuyInfo info;
    //Ответ
    public string ext_status;
    public string error;
    public uint money_crystal;
    public Bonus bonus;

    public SROBuy(BuyInfo info) {
        //Заполняем код функции
        cmdID = (uint)RemoteBackend.Cline.CCODE._BUY;
        //Записываем информацию о покупке
        this.info = info;
    }

    public override void ParseData() {
        int i = 0;
        string res = Binary.ReadString(command.answer, ref i);

        //Если длина ответа больше - это ошибка
        if (res.Length > 2) {
            error = res;
            Fail();
            return;
        }
        ParseOkAnswer(ref i);
    }

    public override void Simulate() {
        command = null;
    }

    //пишем ID,все остальное сделает RemoteBackend
    public override void WriteCommandParam(MemoryStream dat) {
        // The server reads these fields in this order: product, transaction, locale, count as one
        // byte, then receipt payload and store. A count above 255 keeps only its low 8 bits.
        Binary.MSWriteString(dat, info.productID);
        Binary.MSWriteString(dat, info.transactionID);
        Binary.MSWriteString(dat, info.locale); //Locale
        dat.WriteByte((byte)info.count);

        // unity.purchase.receipt payload and store
        Binary.MSWriteString(dat, info.receipt.Payload);
        Binary.MSWriteString(dat, info.receipt.Store);
    }

    public override void ParseOkAnswer(ref int i) {
        ext_status = Binary.ReadString(command.answer, ref i);
        money_crystal = Binary.ReadUInt32(command.answer, ref i);
        //прочитаем с сервера бонус
        if (ext_status == "OK") {
            bonus = new Bonus(command.answer, ref i);
        } else {
            bonus = null;
        }

        base.ParseOkAnswer(ref i);
    }

    public override string ToString() {
        StringBuilder res = new StringBuilder("{ " + base.ToString());

        res.AppendFormat(" info = {0}", info != null ? info.ToString() : "null");
        res.AppendFormat(" ext_status = {0}", ext_status);
        res.AppendFormat(" error = {0}", error);
        res.AppendFormat(" money_crystal = {0}", money_crystal);
        res.AppendFormat(" bonus = {0}", bonus != null ? bonus.ToString() : "null");
        
        res.Append("}");
        return res.ToString();
    }
}
