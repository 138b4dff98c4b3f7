// Stand-in for the Daedalus parser of the outside DaedalusCompiler project: a grammar of Gothic's Daedalus
// scripts, written from what GothicQuestVerwaltung reads of the parse tree. The Antlr4.CodeGenerator package
// generates the global classes DaedalusLexer and DaedalusParser from it at build time.
grammar Daedalus;

daedalusFile: ((functionDef | constDef | varDecl | classDef | prototypeDef | instanceDef | instanceDecl) ';')* EOF;

functionDef: Func typeReference nameNode parameterList statementBlock;
constDef: Const typeReference (constValueDef | constArrayDef) (',' (constValueDef | constArrayDef))*;
classDef: Class nameNode '{' (varDecl ';')* '}';
prototypeDef: Prototype nameNode '(' referenceNode ')' statementBlock;
instanceDef: Instance nameNode '(' referenceNode ')' statementBlock;
instanceDecl: Instance nameNode (',' nameNode)* '(' referenceNode ')';
varDecl: Var typeReference varDeclName (',' varDeclName)*;
varDeclName: nameNode ('[' arraySize ']')?;

constValueDef: nameNode constValueAssignment;
constValueAssignment: '=' expressionBlock;
constArrayDef: nameNode '[' arraySize ']' constArrayAssignment;
constArrayAssignment: '=' '{' expressionBlock (',' expressionBlock)* '}';
arraySize: IntegerLiteral | referenceNode;

parameterList: '(' (parameterDecl (',' parameterDecl)*)? ')';
parameterDecl: Var typeReference nameNode ('[' arraySize ']')?;

statementBlock: '{' ((statement ';') | (ifBlockStatement ';'?))* '}';
statement: assignment | returnStatement | constDef | varDecl | expression;
ifBlockStatement: ifBlock elseIfBlock* elseBlock?;
ifBlock: If expressionBlock statementBlock;
elseIfBlock: Else If expressionBlock statementBlock;
elseBlock: Else statementBlock;
returnStatement: Return expressionBlock?;
assignment: complexReferenceLeftSide assignmentOperator expressionBlock;
complexReferenceLeftSide: complexReference;
complexReference: referenceAtom ('.' referenceAtom)?;
referenceAtom: nameNode ('[' arrayIndex ']')?;
arrayIndex: IntegerLiteral | referenceNode;

funcCall: nameNode '(' (funcArgExpression (',' funcArgExpression)*)? ')';
funcArgExpression: expressionBlock;
expressionBlock: expression;

expression
    : '(' expression ')' #bracketExpression
    | unaryOperator expression #unaryOperation
    | expression multOperator expression #multExpression
    | expression addOperator expression #addExpression
    | expression bitMoveOperator expression #bitMoveExpression
    | expression compOperator expression #compExpression
    | expression eqOperator expression #eqExpression
    | expression binAndOperator expression #binAndExpression
    | expression binOrOperator expression #binOrExpression
    | expression logAndOperator expression #logAndExpression
    | expression logOrOperator expression #logOrExpression
    | value #valExpression
    ;

value
    : IntegerLiteral #integerLiteralValue
    | FloatLiteral #floatLiteralValue
    | StringLiteral #stringLiteralValue
    | funcCall #funcCallValue
    | complexReference #referenceValue
    ;

typeReference: Int | Float | String | Void | Func | Instance | Identifier;
nameNode: Identifier;
referenceNode: Identifier;

assignmentOperator: '=' | '+=' | '-=' | '*=' | '/=';
unaryOperator: '-' | '!' | '~' | '+';
multOperator: '*' | '/' | '%';
addOperator: '+' | '-';
bitMoveOperator: '<<' | '>>';
compOperator: '<' | '>' | '<=' | '>=';
eqOperator: '==' | '!=';
binAndOperator: '&';
binOrOperator: '|' | '^';
logAndOperator: '&&';
logOrOperator: '||';

Const: C O N S T;
Var: V A R;
If: I F;
Else: E L S E;
Func: F U N C;
Return: R E T U R N;
Class: C L A S S;
Prototype: P R O T O T Y P E;
Instance: I N S T A N C E;
Int: I N T;
Float: F L O A T;
String: S T R I N G;
Void: V O I D;

Identifier: IdStart (IdStart | [0-9])*;
FloatLiteral: [0-9]+ '.' [0-9]* | '.' [0-9]+;
IntegerLiteral: [0-9]+;
StringLiteral: '"' ~["]* '"';

Whitespace: [ \t\r\n]+ -> skip;
LineComment: '//' ~[\r\n]* -> skip;
BlockComment: '/*' .*? '*/' -> skip;

fragment IdStart: [a-zA-Z_\u00C0-\u00D6\u00D8-\u00F6\u00F8-\u00FF];
fragment A: [aA];
fragment C: [cC];
fragment D: [dD];
fragment E: [eE];
fragment F: [fF];
fragment I: [iI];
fragment L: [lL];
fragment N: [nN];
fragment O: [oO];
fragment P: [pP];
fragment R: [rR];
fragment S: [sS];
fragment T: [tT];
fragment U: [uU];
fragment V: [vV];
fragment Y: [yY];
fragment G: [gG];
