// The answer type of a question part is Questions.QPAns; some files of this part name it QuestionAnswer.
global using QuestionAnswer = Questions.QPAns;
