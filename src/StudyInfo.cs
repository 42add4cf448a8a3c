/*
 * Maps study statistics: top-level word and sentence counts, plus total, good and bad counts for
 * listening and reading, each split into words and sentences. The nested values come from
 * data["listen"] and data["read"], each holding "word" and "sentence" objects with total, good and
 * bad keys.
 */
using LitJson;

public class StudyInfo : IApiModel
{
    public int Word;
    public int Sentence;

    public int Listen_word_total;
    public int Listen_word_good;
    public int Listen_word_bad;
    public int Listen_sentence_total;
    public int Listen_sentence_good;
    public int Listen_sentence_bad;

    public int Read_word_total;
    public int Read_word_good;
    public int Read_word_bad;
    public int Read_sentence_total;
    public int Read_sentence_good;
    public int Read_sentence_bad;

    /// <summary>
    /// JsonMap does not set content.
    /// </summary>
    public string content;
    public void JsonMap(JsonData data)
    {
        this.Word = JsonDataConverter.GetInt(data,"word",0);
        this.Sentence = JsonDataConverter.GetInt(data, "sentence", 0);
        // Each line indexes the nested path directly, so the listen and read objects and their
        // word and sentence children have to be present in the payload.
        this.Listen_word_total = JsonDataConverter.GetInt(data["listen"]["word"],"total",0);
        this.Listen_word_good = JsonDataConverter.GetInt(data["listen"]["word"], "good",0);
        this.Listen_word_bad = JsonDataConverter.GetInt(data["listen"]["word"], "bad",0);
        this.Listen_sentence_total = JsonDataConverter.GetInt(data["listen"]["sentence"], "total",0);
        this.Listen_sentence_good = JsonDataConverter.GetInt(data["listen"]["sentence"], "good",0);
        this.Listen_sentence_bad = JsonDataConverter.GetInt(data["listen"]["sentence"], "bad", 0);

        this.Read_word_total = JsonDataConverter.GetInt(data["read"]["word"], "total", 0);
        this.Read_word_good = JsonDataConverter.GetInt(data["read"]["word"], "good",0);
        this.Read_word_bad = JsonDataConverter.GetInt(data["read"]["word"], "bad",0);
        this.Read_sentence_total = JsonDataConverter.GetInt(data["read"]["sentence"], "total",0);
        this.Read_sentence_good = JsonDataConverter.GetInt(data["read"]["sentence"], "good",0);
        this.Read_sentence_bad = JsonDataConverter.GetInt(data["read"]["sentence"], "bad",0);
    }
}
